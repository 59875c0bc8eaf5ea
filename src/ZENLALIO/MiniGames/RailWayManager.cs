/*
 * Runs a rail puzzle. In Update the player drags movable rails between the grid slots of the
 * current level. Go then sends the cart from the start slot along the track until a rail has no
 * exit, the track leaves the grid or reaches an empty slot, or the end slot is reached. Update and
 * the coroutines share canControl, currentRail and currentLevel. BlockControls runs before each
 * cart animation and AvailableControls after it, so rails cannot be dragged while the cart rolls.
 * Winning rolls the cart to the next level, or after the last level rolls it out and ends the
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZENLALIO.MiniGames.RailWay;

namespace ZENLALIO.MiniGames
{
	public class RailWayManager : MiniGameManager
	{ 
		public RailWayManager()
		{
		}

		/// <summary>
		/// The grid is levelSize by levelSize cells, each blockSize world units wide, so a level
		/// spans 8 × 2.56 = 20.48 units.
		/// </summary>
		public const int levelSize = 8;
		public const float blockSize = 2.56f;

		public Transform button;
		public Transform player;
		public Transform deadStart, deadEnd;

		public Sprite straight;
		public Sprite turn;
		public Sprite cross;

		private Rail currentRail = null;
		private int currentLevel;

		private Vector3 cameraTarget;
		private bool canControl = true;

		public List<RailLevel> levels = new List<RailLevel>();

		public AudioSource music;
		public AudioSource move;
		public AudioSource roller;

		public override void MiniGameStart(MiniGameData data = null)
		{
			FixCameraAspectRatio();

			StartCoroutine(Skip());

			if (!GameManager.Get().settings.musicOn)
			{
				music.enabled=false;
			}

			if (!GameManager.Get().settings.soundOn)
			{
				move.enabled=false;
				roller.enabled=false;
			}

			currentLevel = 0;
			// 8.96 is 3.5 × 2.56, which is half the distance between the first and last cell
			// centres. BuildLevel puts map[0] at cell (0, 0), so this centres the camera on the
			// 8×8 grid.
			cameraTarget = levels[0].map[0].transform.position + new Vector3(1f, 1f, 0f) * 8.96f;
			cameraTarget.z = -25f;

			// Controls stay locked until MoveOn has rolled the cart from deadStart to the start
			// slot's left edge, which is where Move expects the cart to enter.
			BlockControls();

			Vector3 target = new Vector3(levels[0].startSlot.transform.position.x-blockSize/2, levels[0].startSlot.transform.position.y, -5f);
			StartCoroutine(MoveOn(deadStart.position, target));
		}

		public override void MiniGameEnd()
		{

			// Stops any running cart animation and any pending EndDelayed, so nothing moves the
			// cart after the result is sent.
			StopAllCoroutines();

			Debug.Log("END");

			MiniGameResult result = new MiniGameResult();
			result.name = this.name;
			GameManager.Get().CurrentMiniGameEnd(result);
		}

		// Update is called once per frame
		void Update()
		{
			Vector3 velocity = Vector3.zero;

			Camera.transform.position = Vector3.SmoothDamp(Camera.transform.position, cameraTarget, ref velocity, 0.06f);

			if (canControl) { 
				// A press only grabs a rail when nothing is held, and it takes the first movable
				// (non-static) Rail under the pointer.
				if (Input.GetMouseButtonDown(0) && !currentRail)
				{
					Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.ScreenToWorldPoint(Input.mousePosition));
					for (int i = 0; i < colliders.Length; i++)
					{
						if (colliders[i].GetComponent<Rail>() && !colliders[i].GetComponent<Rail>().isStatic)
						{
							currentRail = colliders[i].GetComponent<Rail>();
							currentRail.isDragging = true;
							move.Play();
							break;
						}
					}
				}
				else if (Input.GetMouseButtonUp(0) && currentRail)
				{
					// On release the rail goes to the first unblocked slot of the current level
					// under the pointer. A slot that holds a static rail is skipped.
					bool hasSlot = false;
					Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.ScreenToWorldPoint(Input.mousePosition));
					for (int i = 0; i < colliders.Length; i++)
					{
						Slot slot = colliders[i].GetComponent<Slot>();
						if (slot && !slot.isBlocked && slot.levelID == currentLevel)
						{
							// Dropping onto a movable rail swaps the two, and that rail takes the
							// dragged rail's old slot. Dropping onto its own slot changes nothing,
							// since slot.rail is already currentRail.
							if (slot.rail)
							{
								if (slot.rail.isStatic)
								{
									continue;
								}
								currentRail.slot.rail = slot.rail;
								slot.rail.slot = currentRail.slot;
							}
							else
							{
								currentRail.slot.rail = null;
							}
							slot.rail = currentRail;
							currentRail.slot = slot;
							currentRail.isDragging = false;
							currentRail = null;
							hasSlot = true;
							break;
						}
					}
					// With no valid slot, the rail keeps its old slot and is sent back to that
					// slot's position.
					if (!hasSlot)
					{
						currentRail.target = currentRail.slot.transform.position;
						currentRail.isDragging = false;
						currentRail = null;
					}
				}
				else if (currentRail)
				{
					// While held, the rail follows the pointer at z -15, between the camera's -25
					// and the cart's -5.
					currentRail.target = Camera.ScreenToWorldPoint(Input.mousePosition);
					currentRail.target.z = -15f;
				}
			}
		}

		/// <summary>
		/// Builds a blank level with one straight rail per slot and appends it to levels. map is
		/// indexed levelSize × x + y, so cell (2, 3) is map[19]. Slots sit at z 5 and rails at z 0,
		/// and each rail is linked back to its slot.
		/// </summary>
		public void BuildLevel()
		{
			GameObject levelObj = new GameObject("Level");
			levelObj.transform.SetParent(this.transform);

			RailLevel level = levelObj.AddComponent<RailLevel>();
			level.map = new Slot[levelSize*levelSize];

			for (int x = 0; x < levelSize; x++)
			{
				for (int y = 0; y < levelSize; y++)
				{
					GameObject slotObject = new GameObject("RailSlot[" + x + ", " + y + "]");
					BoxCollider2D col2d =  slotObject.AddComponent<BoxCollider2D>();
					col2d.size = new Vector2(blockSize, blockSize);
					level.map[levelSize*x + y] = slotObject.AddComponent<Slot>();
					level.map[levelSize * x + y].x = x;
					level.map[levelSize * x + y].y = y;
					slotObject.transform.position = new Vector3(x * blockSize, y * blockSize, 5f);
					slotObject.transform.SetParent(levelObj.transform);

					GameObject railObject = new GameObject("Rail");
					SpriteRenderer render = railObject.AddComponent<SpriteRenderer>();
					render.sprite = straight;

					railObject.AddComponent<BoxCollider2D>();

					level.map[levelSize * x + y].rail = railObject.AddComponent<Rail>();
					level.map[levelSize * x + y].rail.slot = level.map[levelSize * x + y];

					railObject.transform.position = new Vector3(x * blockSize, y * blockSize, 0f);
					railObject.transform.SetParent(levelObj.transform);
				}
			}
			levels.Add(level);

		}

		public void Go()
		{
			BlockControls();

			StartCoroutine(Move(levels[currentLevel].startSlot.rail));
			 
		}

		IEnumerator Move(Rail rail)
		{
			// direction is the side the cart enters the current rail from. It starts as Left
			// because the cart waits at the start slot's left edge.
			Direction direction = Direction.Left;

			roller.Play();
			
			while (true)
			{
				Direction exitDirection = rail.GetExit(direction);

				if (exitDirection == Direction.None)
				{
					EndMove();
					break;
				}

				// start and end are the midpoints of the entry and exit edges, half a block (1.28)
				// from the rail's centre.
				Vector3 start = rail.transform.position;
				Vector3 end = rail.transform.position;

				if (direction == Direction.Down)
				{
					start.y -= blockSize/2;
				}
				else if (direction == Direction.Up)
				{
					start.y += blockSize / 2;
				}
				else if (direction == Direction.Left)
				{
					start.x -= blockSize / 2;
				}
				else if (direction == Direction.Right)
				{
					start.x += blockSize / 2;
				}

				if (exitDirection == Direction.Down)
				{
					end.y -= blockSize / 2;
				}
				else if (exitDirection == Direction.Up)
				{
					end.y += blockSize / 2;
				}
				else if (exitDirection == Direction.Left)
				{
					end.x -= blockSize / 2;
				}
				else if (exitDirection == Direction.Right)
				{
					end.x += blockSize / 2;
				}

				start.z = -5f;
				end.z = -5f;

				Debug.DrawLine(start, end, color: Color.red, duration: 0.5f);
				player.position = start;

				// Straight and cross pieces are crossed in a straight line over about 20 frames,
				// with j stepping by 0.05. The clamp keeps the cart between the two edges.
				if (rail.type == RailType.Straight_H || rail.type == RailType.Straight_V || rail.type == RailType.Cross)
				{
					for (float j = 0f; j <= 1f; j += 0.05f)
					{
						// p0 + (p1 - p0) * t
						Vector3 pos = Vector3.Lerp(start, end, j);
						pos.x = Mathf.Clamp(pos.x, Mathf.Min(start.x, end.x), Mathf.Max(start.x, end.x));
						pos.y = Mathf.Clamp(pos.y, Mathf.Min(start.y, end.y), Mathf.Max(start.y, end.y));

						player.position = pos;

						yield return new WaitForEndOfFrame();
					}

				} 
			else
				{
					// A turn is a 90° arc about the cell corner between the entry and exit edges.
					// For Turn_DL entered from Left, start − origin is (0, 1.28). With sign −1,
					// the rotation gives (1.28, 0), which is the bottom edge, the Down exit.
					Vector3 offset = Vector3.zero;

					int sign = 1;
					if (rail.type == RailType.Turn_DL)
					{
						offset = new Vector3(-1, -1, 0);
						if (direction == Direction.Left) sign = -1;
					}
					else if (rail.type == RailType.Turn_UL)
					{
						offset = new Vector3(-1, 1, 0);
						if (direction == Direction.Up) sign = -1;
					}
					else if (rail.type == RailType.Turn_DR)
					{
						offset = new Vector3(1, -1, 0);
						if (direction == Direction.Down) sign = -1;
					}
					else if (rail.type == RailType.Turn_UR)
					{
						offset = new Vector3(1, 1, 0);
						if (direction == Direction.Right) sign = -1;
					}

					Vector3 origin = rail.transform.position + offset*blockSize/2;
					origin.z = -5f;
					float z = player.rotation.eulerAngles.z;
					for (float j = 0f; j <= 90f; j += 5f)
					{
						Vector3 pos = Quaternion.Euler(0f, 0f, j*sign) * (start - origin) + origin;
						

						player.position = pos;
						player.rotation = Quaternion.Euler(0f, 0f, z + sign*j);

						yield return new WaitForEndOfFrame();
					}
				}

				player.position = end;

				//Win
				if (rail.slot == levels[currentLevel].endSlot)
				{
					Win();
					yield break;
				}
				

				// Step to the neighbouring cell on the exit side. Leaving the 8×8 grid, or
				// reaching a slot with no rail, ends the run.
				direction = exitDirection;

				if (direction == Direction.Down)
				{
					if (rail.slot.y > 0)
					{
						if (levels[currentLevel].GetSlot(rail.slot.x, rail.slot.y - 1).rail)
						{
							rail = levels[currentLevel].GetSlot(rail.slot.x, rail.slot.y - 1).rail;
						}
						else
						{
							EndMove();
							break;
						}
					}
					else
					{
						EndMove();
						break;
					}
				}
				else if (direction == Direction.Up)
				{
					if (rail.slot.y < levelSize-1)
					{
						if (levels[currentLevel].GetSlot(rail.slot.x, rail.slot.y + 1).rail)
						{
							rail = levels[currentLevel].GetSlot(rail.slot.x, rail.slot.y + 1).rail;
						}
						else
						{
							EndMove();
							break;
						}
					}
					else
					{
						EndMove();
						break;
					}
				}
				else if (direction == Direction.Left)
				{
					if (rail.slot.x > 0)
					{
						if (levels[currentLevel].GetSlot(rail.slot.x - 1, rail.slot.y).rail)
						{
							rail = levels[currentLevel].GetSlot(rail.slot.x - 1, rail.slot.y).rail;
						}
						else
						{
							EndMove();
							break;
						}
					}
					else
					{
						EndMove();
						break;
					}
				}
				else if (direction == Direction.Right)
				{
					if (rail.slot.x < levelSize - 1)
					{
						if (levels[currentLevel].GetSlot(rail.slot.x + 1, rail.slot.y).rail)
						{
							rail = levels[currentLevel].GetSlot(rail.slot.x + 1, rail.slot.y).rail;
						}
						else
						{
							EndMove();
							break;
						}
					}
					else
					{
						EndMove();
						break;
					}
				}
				// Leaving a cell through Right means entering the next cell from Left, and so on,
				// so the exit side becomes the next entry side.
				if (direction == Direction.Right)
				{
					direction = Direction.Left;
				}
				else if (direction == Direction.Left)
				{
					direction = Direction.Right;
				}
				else if (direction == Direction.Down)
				{
					direction = Direction.Up;
				}
				else if (direction == Direction.Up)
				{
					direction = Direction.Down;
				}
			}
		}

		/// <summary>
		/// Unlocks controls and returns the cart, unrotated, to the start slot's left edge at z -10
		/// for another try.
		/// </summary>
		void EndMove()
		{
			AvailableControls();

			Vector3 cartPos = levels[currentLevel].startSlot.transform.position;
			cartPos.x -= blockSize / 2;
			cartPos.z = -10f;
			player.transform.position = cartPos;
			player.transform.rotation = Quaternion.identity;
			roller.Stop();
		}

		void Win()
		{
			// The post-increment compares the finished level's index with the last index. With 3
			// levels, finishing level 2 gives 2 >= 2, the final branch. currentLevel is then
			// already 3, hence the currentLevel - 1 below.
			if (currentLevel++ >= levels.Count-1)
			{
				// On the final level, controls stay locked and the cart rolls from the end slot's
				// right edge to deadEnd without unlocking. The game ends 2 seconds later.
				StartCoroutine(EndDelayed());
				BlockControls();

				Vector3 start = new Vector3(levels[currentLevel-1].endSlot.transform.position.x + blockSize / 2, levels[currentLevel-1].endSlot.transform.position.y, -5f);
				StartCoroutine(MoveOn(start, deadEnd.position, false));
			}
			else
			{
				BlockControls();
				// The cart rolls from this level's exit edge to the next level's entry edge while
				// the camera recentres on the next grid.
				Vector3 start = new Vector3(levels[currentLevel - 1].endSlot.transform.position.x + blockSize / 2, levels[currentLevel - 1].endSlot.transform.position.y, -5f);
				Vector3 target = new Vector3(levels[currentLevel].startSlot.transform.position.x - blockSize / 2, levels[currentLevel].startSlot.transform.position.y, -5f);
				StartCoroutine(MoveOn(start, target));
				cameraTarget = levels[currentLevel].map[0].transform.position + new Vector3(1f, 1f, 0f) * 8.96f;
				cameraTarget.z = -25f;
			}

		}

		void BlockControls()
		{
			if (currentRail)
			{
				currentRail.isDragging = false;
				currentRail = null;
			}
			canControl = false;
			button.gameObject.SetActive(false);
		}

		void AvailableControls()
		{
			canControl = true;
			button.gameObject.SetActive(true);
		}


		IEnumerator EndDelayed()
		{
			yield return new WaitForSeconds(2f);
			MiniGameEnd();
		}

		IEnumerator MoveOn(Vector3 start, Vector3 end, bool unlockControls = true)
		{
			roller.Play();
			player.position = start;
			roller.Play();
			// j steps by 0.02, so the roll takes about 50 frames. The clamp keeps the cart inside
			// the box between start and end.
			for (float j = 0f; j <= 1f; j += 0.02f)
			{
				// p0 + (p1 - p0) * t
				Vector3 pos = Vector3.Lerp(start, end, j);
				pos.x = Mathf.Clamp(pos.x, Mathf.Min(start.x, end.x), Mathf.Max(start.x, end.x));
				pos.y = Mathf.Clamp(pos.y, Mathf.Min(start.y, end.y), Mathf.Max(start.y, end.y));


				player.position = pos;

				yield return new WaitForEndOfFrame();
			}
			player.position = end;
			if (unlockControls)
			{
				AvailableControls();
			}
			roller.Stop();
		}
	}
}
