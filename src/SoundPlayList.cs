/*
 * Asset listing default sound names for GUI, lobby and death events, each picked with
 * SelectSoundEffect; SoundManager.defaultSounds loads it from FILE_NAME with EXTENSION.
 */
using UnityEngine;

public class SoundPlayList : ScriptableObject
{
    public const string FILE_NAME = "Sound/defaultSoundList";
    public const string EXTENSION = ".asset";

    [Header("Common GUI")]
    [SelectSoundEffect]
    public string openButton;
    [SelectSoundEffect]
    public string closeButton;
    [SelectSoundEffect]
    public string popupNotification;

    [Header("Lobby"), Space(10)]
    [SelectSoundEffect]
    public string characterSelection;   

    [SelectSoundEffect]
    public string purchaseSound;

    [Header("Death"), Space(10)]
    [SelectSoundEffect]
    public string[] deathSound;



}
