using UnityEngine;

namespace Assets.Scripts {
	/// <summary>
	/// What passes from scene to scene. Dressup has one entry per dress-up group.
	/// </summary>
	public static class CommonVars {
		public static bool[] GardenDecor = new bool[6];
		public static Sprite[] GardenDecorSpr = new Sprite[6];
		public static int[] GardenDecorID = new int[6];
		public static bool[] MakeOver = new bool[6];
		public static Sprite[] MakeOverSpr = new Sprite[6];
		public static bool[] Dressup = new bool[6];
		public static Sprite[] DressupSpr = new Sprite[6];
	}
}
