/// <summary>
/// Error answers of the game server and the processes around it: the message is a Localization key.
/// </summary>
public delegate void ErrorResponse(string errorMessage);

public delegate void ErrorResponseWithCode(string errorMessage, int errorCode);
