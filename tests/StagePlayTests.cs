using UnityEngine;

public class StagePlayTests
{
	[Fact]
	public void StageStarts()
	{
		Scene.New();
		Scene.Stage(1);
		Assert.Equal(1, Scene.Game.NowStage);
	}
}
