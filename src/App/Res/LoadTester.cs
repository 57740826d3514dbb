/*
 * Stress-tests asynchronous card portrait loading. On Awake it queues 1000 portrait requests at
 * once, each with a random name from a fixed list and a random star count. Each loaded sprite is
 * logged and assigned to one of the serialized images in round-robin order. The requests run as
 * coroutines on Root, so they continue even though Test itself ends at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace App.Res
{
	public class LoadTester : MonoBehaviour
	{
		[SerializeField]
		List<Image> images;

		List<string> PortraitsToLoad = new List<string>()
		{ "Acid1", "Acrobat1", "Alchemist1", "Andre1", "Angela1", "Archer1", "Assassin1", "Ball1", "Barrel1", "Battlerage1", "Berserker1", "Blacksmith1", "BlacksmithVAL1", "Brain1", "Burner1",
			"Butler1", "Cactus1", "Canoneer1", "Chillzor1", "Druid1", "Drummer1", "FirePillar1", "Freeze1", "Glaive1", "Goblin1", "GoblinVAL1", "Grandpa1", "GrandpaVAL1", "Healing1", "Hurricane1", "Kid1",
			"Knight1", "Lightning1", "Longbowman1", "Longbowman1", "Mage1", "MB_Alchemist1", "MB_Angela1", "MB_Chillzor1", "MB_Druid1", "MB_Glaive1", "MB_Goblin1", "MB_Knight1", "MB_Warrior1", "Mine1",
			"Mortar1", "MovingFront1", "Orc1", "Paladin1", "Peasant1", "Portal1", "Priest1", "Queen1", "Rocket1", "Rust1", "Shaman1", "Slow1", "Sniper1", "Speed1", "Spike1", "SpikeVAL1", "Suicider1", "Tesla1",
			"Thief1", "Tiny1", "Troll1", "Wall1", "Warchief1", "Warrior1"
		};

		void Awake()
		{
			StartCoroutine(Test());
		}

		public IEnumerator Test()
		{
			// Every request is started in this loop before any of them finishes, so all 1000 loads
			// are in flight together.
			for (int i = 0; i < 1000; ++i)
			{
				string portraitName = PortraitsToLoad[Random.Range(0, PortraitsToLoad.Count)];
				// Unity's integer Random.Range excludes the maximum, so stars is 1 to 5.
				int stars = Random.Range(1, 6);
				// Copying the loop variable keeps each callback tied to its own index. With 3
				// images, request 7 writes to image 7 % 3 = 1. The images list must not be empty.
				int index = i;
				Root.Instance.StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(portraitName, stars, (spr) => {
					Debug.Log(string.Format("Sprite {0} {1} loaded", index, spr.name));
					images[index % images.Count].sprite = spr;
				}, images[index % images.Count], true));
			}

			// Test only launches work; it does not wait for the loads.
			yield break;
		}
	}
}
