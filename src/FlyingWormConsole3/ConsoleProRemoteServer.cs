/*
 * A component whose only behaviour is Awake logging that the remote server is disabled. port and
 * useNATPunch are inspector settings.
 */
using System;

namespace FlyingWormConsole3 {
public class ConsoleProRemoteServer : UnityEngine.MonoBehaviour
{
	public bool	useNATPunch = false;
	public int port	= 51000;

	public void Awake()	{
		UnityEngine.Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
	}
}

} // namespace FlyingWormConsole3
