// Host: registers every scene builder with the engine stand-in ("Menu" first, index 0, as in the build settings).
public static class Scenes
{
	public static void RegisterAll()
	{
		UnityEngine.Engine.RegisterScene("Menu", MenuScene.Build);
		RaceScene.Register();
	}
}
