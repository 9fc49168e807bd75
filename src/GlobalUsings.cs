// Project-wide alias: Range is Unity's SocialPlatforms.Range, not the newer System.Range (GameOverScreen.cs imports both namespaces).
global using Range = UnityEngine.SocialPlatforms.Range;
