// Part of the host program that plays the engine's part: the world's share of scene "testmain2": chat, minimap
// (in the HUD's Minimap and chatContainer places), map areas and the small scene components.
namespace Host
{
	public static partial class GameScene
	{
		static void World(Parts s)
		{
		}
	}
}
