// Lets the test project reach the internal classes (JsonHelper, SoundPool, InAppPurchaseManager).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
