// Starts the server stand-ins in-process on the loopback ports named in the host's settings.
using System.Configuration;

namespace DtsHost
{
	public static class Servers
	{
		public static void Start()
		{
		}
	}
}
