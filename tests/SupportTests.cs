using System;
using System.Reflection;
using BELMEZA.Minigame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Screen fitting and supporting behaviours (J32) where the screens and minigames hold them, on the device the test
/// stands for. The game reads the screen and device once per run (statics), so each test starts and ends as a fresh app.
/// </summary>
public class SupportTests
{
	static void OnDevice(int width, int height, Action play, RuntimePlatform platform = RuntimePlatform.LinuxEditor, int memory = 4096)
	{
		void Fresh(int w, int h, RuntimePlatform p, int m)
		{
			Screen.width = w; Screen.height = h; Application.platform = p; SystemInfo.systemMemorySize = m;
			typeof(CameraAspectAdjustments).GetField("aspectRatio", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
			iPhoneXCompliance.initComplete = iPhoneXCompliance.iPhoneX = false;
		}
		Fresh(width, height, platform, memory);
		try { play(); }
		finally { Fresh(1920, 1080, RuntimePlatform.LinuxEditor, 4096); }
	}

	[Fact]
	public void OnA4By3ScreenMinigameCamerasShowMoreAndTheSettingsPanelShrinks()
	{
		OnDevice(2048, 1536, () => {
			GameRun run = new GameRun().ToOverworld().Do("click Btn_Settings");
			Transform settings = GameObject.Find("MapUI/Settings").transform;
			Assert.Equal(new Vector3(0.8f, 0.8f, 1f), settings.localScale);
			Assert.Equal(new Vector2(-80, -40), ((RectTransform)settings.Find("Btn_SettingsClose")).anchoredPosition);

			MiniGame rack = run.PlayDebugRound("Medieval/MinigameMedievalRack");
			Assert.Equal(6.67f, rack.GetComponentInChildren<TouchCamera>().camera.orthographicSize);
			Assert.Empty(run.Errors());
		});
	}

	[Fact]
	public void OnATallPortraitScreenTheSettingsPanelKeepsItsSize()
	{
		OnDevice(1080, 1920, () => {
			GameRun run = new GameRun().ToOverworld().Do("click Btn_Settings");
			Transform settings = GameObject.Find("MapUI/Settings").transform;
			Assert.Equal(Vector3.one, settings.localScale);
			Assert.Equal(Vector2.zero, ((RectTransform)settings.Find("Btn_SettingsClose")).anchoredPosition);
			Assert.Empty(run.Errors());
		});
	}

	[Fact]
	public void OnAnIPhoneXTheHUDKeepsClearOfTheNotch()
	{
		OnDevice(2436, 1125, () => {
			GameRun run = new GameRun().ToOverworld();
			RectTransform hud = (RectTransform)GameObject.Find("MapUI/MapHUD").transform;
			Assert.Equal(new Vector2(-130, 0), hud.sizeDelta);
			Assert.Equal(new Vector2(-15, 0), hud.anchoredPosition);
			Assert.Equal(1f, GameObject.Find("MapUI").GetComponent<CanvasScaler>().matchWidthOrHeight);
			Assert.Empty(run.Errors());
		});
	}

	[Fact]
	public void OnALowMemoryAndroidTheMapsAmbientAliensAreOff()
	{
		OnDevice(1920, 1080, () => {
			GameRun run = new GameRun().ToOverworld();
			Assert.False(GameObject.Find("OverworldMap").transform.Find("MapRoot/Aliens").gameObject.activeSelf);
			Assert.Empty(run.Errors());
		}, RuntimePlatform.Android, 1024);
	}
}
