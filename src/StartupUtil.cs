/// <summary>
/// The one connection to the game server, made on first use and shared by every caller.
/// </summary>
public static class StartupUtil
{
	static object gameServer;

	public static T GetGameServerCommunicator<T>() where T : class, new()
	{
		T server = gameServer as T;
		if (server == null)
		{
			server = new T();
			gameServer = server;
		}
		return server;
	}
}
