/*
 * Runs Host.Main on the demo with scripted console input. Main returns 0 after Escape, so the
 * later Sign out click never runs.
 */
using System;
using System.IO;
using Xunit;

public class StartTests : SceneTest
{
	[Fact]
	public void DemoDrawsItsScreenAndEscapeEndsTheRun()
	{
		Console.SetIn(new StringReader("show\nkey Escape\nclick Sign out\n"));
		Assert.Equal(0, Host.Main(new[] { "demo" }));
		Assert.Contains("button (10,70,120,40): Sign in\n", Log);
		Assert.DoesNotContain("Sign out complete", Log);
	}
}
