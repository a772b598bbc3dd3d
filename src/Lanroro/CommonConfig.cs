/*
 * Holds three public strings of configuration and has no behaviour.
 */
namespace Lanroro
{
	public class CommonConfig
	{
		public string server;
		public string identifier;
		public string flurry;
	}
}
