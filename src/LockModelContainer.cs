/*
 * Chooses a lock model for a character and passes it to the base decorator, which hides the
 * previous element in its favour.
 */
using UnityEngine;

public class LockModelContainer : CharacterStageDecorator
{
    private static readonly string ACTIVE_LOCK_MODEL = "Characters/Etc/ActiveLock";
    private static readonly string NORMAL_LOCK_MODEL = "Characters/Etc/NormalLock";
    private static readonly string FACEBOOK_LOCK_MODEL = "Characters/Etc/facebookLock";

    public override void Spawn(DataCharacter current)
    {
        if (current.lockedStatus != DataCharacter.Status.LOCKED)
        {
            // Unlocked characters add null, so the previous model is still hidden and nothing new
            // appears.
            AddElement(null);
        }
        else
        {
            AddElement(EvaluateLockType(current.id));
        }
    }
    
    /// <summary>
    /// The Facebook character is checked before the current unlock quest target; any other locked
    /// id gets the normal model.
    /// </summary>
    private static string EvaluateLockType(int id)
    {
        // facebook lock
        if (id == CsvDataManager.Character.FACEBOOK_CHARACTER)
        {
            return FACEBOOK_LOCK_MODEL;
        }

        // World lock
        if (id == SingletonWithoutMono<UserDataManager>.Instance.GetCharacterUnlockQuest().targetId)
        {
            return ACTIVE_LOCK_MODEL;
        }

        // Level lock
        return NORMAL_LOCK_MODEL;
    }
}
