using UnityEngine;
using Xunit;

// the engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test starts on a new scene and types the example's commands
public abstract class GameTest
{
	protected Scene scene = NewScene();

	static Scene NewScene()
	{
		Engine.Clear();
		return new Scene();
	}

	protected void Type(params string[] lines)
	{
		// The status string is dropped; tests read the scene itself.
		foreach (string line in lines) Program.Command(scene, line);
	}
}
