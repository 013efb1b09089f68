using UnityEngine;
using System; // Essential: allows to use [Serializable] attribute and some tips

namespace Essential_Kit
{
	/// <summary>
	/// Moves SourceTarget by keys through a CharacterController in Update or a Rigidbody in
	/// FixedUpdate, and rotates this object by target, cursor or keys every frame whatever the
	/// movement type.
	/// </summary>
	public class EssKIT_Movement : MonoBehaviour
	{
		#region Variables

		public GameObject SourceTarget; // If target is null then we retrieve self object

		GameManager mngr; // Manager to get access to the movement sound

		#region Settings

		public _MovementType MovementType;
		public _MoveToDirection MoveToDirection;
		public Transform MoveToDirectionObject;

		public bool Dimension2D = false;
		public _LockDimension LockDimension;
		public bool FreeMovement = false;
		#endregion

		#region Controllers
		public _CharacterController Character_Controller;
		public _Rigidbody Rigidbody_Controller;
		#endregion

		#region Rotation
		public _RotationManager RotationManager;
		#endregion

		#region KeyboardInput
		public _InputKeyboard InputKeyboard;
		#endregion

		// Executable
		private Vector3 MoveDirection;

		#endregion



		#region Main



		/// <summary>
		/// Runs before any Update, so the controller references and custom key names are set before
		/// the first move; on a missing component the script disables itself and key loading is
		/// skipped.
		/// </summary>
		void Awake()
		{
			if (SourceTarget == null) // If target is null then we retrieve self object
				SourceTarget = this.gameObject;

			// Retrieve Manager
			mngr = (GameManager)FindObjectOfType(typeof(GameManager));


			if (MovementType == _MovementType.RigidbodyController)
			{
				// Check if rigidbody available
				if (SourceTarget.GetComponent<Rigidbody>()) // Exist
				{
					// Store rigidbody
					Rigidbody_Controller.RIG_Controller = SourceTarget.GetComponent<Rigidbody>();

				}
				else // There is not rigidbody attachaed
				{
					// Error: there is not rigidbody for movement
					Debug.LogError("Essential Kit - Movement: rigidbody is required for RigidbodyController movevement type");
					// Disabling stops Update and FixedUpdate, so rotation also stops for this
					// object, not just movement.
					this.enabled = false;
					return;

				}
			}
			else if (MovementType == _MovementType.CharacterController)
			{
				// Check if character controller available
				if (SourceTarget.GetComponent<CharacterController>()) // Exist
				{
					// Store character controller
					Character_Controller.CHAR_Controller = SourceTarget.GetComponent<CharacterController>();

				}
				else // There is not character controller attachaed
				{
					// Error: there is not character controller for movement
					Debug.LogError("Essential Kit - Movement: character controller is required for CharacterController movevement type");
					this.enabled = false;
					return;
				}
			}


			// The Store fields keep the original "Section=Name" strings, because the Custom fields
			// get overwritten with resolved key names and would no longer hold the '=' needed to
			// look them up again.
			if (InputKeyboard.LoadInputFromOptionsRegistry == true) // Variables "Custom", try to load custom forward, back, left, right inputs
			{
				// Store input to controls console: if options were void we will return this key then
				InputKeyboard.ForwardCustomStore = InputKeyboard.ForwardCustom; // == CUSTOM INPUT
				InputKeyboard.RightCustomStore = InputKeyboard.RightCustom; // == CUSTOM INPUT
				InputKeyboard.BackCustomStore = InputKeyboard.BackCustom; // == CUSTOM INPUT
				InputKeyboard.LeftCustomStore = InputKeyboard.LeftCustom; // == CUSTOM INPUT
				InputKeyboard.JumpCustomStore = InputKeyboard.JumpCustom; // == CUSTOM INPUT
				InputKeyboard.DownKeyCustomStore = InputKeyboard.DownCustom; // == CUSTOM INPUT


				// Refresh controls
				this.Action__RefreshControls();
			}
			else if (RotationManager.KeyFromOptionsRegistry == true) // Custom keys: rotation to rotate
			{
				// Store input to controls console: if options were void we will return this key then
				InputKeyboard.ForwardCustomStore = InputKeyboard.ForwardCustom; // == CUSTOM INPUT
				InputKeyboard.RightCustomStore = InputKeyboard.RightCustom; // == CUSTOM INPUT
				InputKeyboard.BackCustomStore = InputKeyboard.BackCustom; // == CUSTOM INPUT
				InputKeyboard.LeftCustomStore = InputKeyboard.LeftCustom; // == CUSTOM INPUT
				InputKeyboard.JumpCustomStore = InputKeyboard.JumpCustom; // == CUSTOM INPUT
				InputKeyboard.DownKeyCustomStore = InputKeyboard.DownCustom; // == CUSTOM INPUT

				// Refresh controls
				this.Action__RefreshControls();
			}
		}



		/// <summary>
		/// Each custom string is split at its first '=' into a PlayerPrefs key and a name; for
		/// "GAME.KeyboardSettings=Jump" that gives "GAME.KeyboardSettings" and "Jump". A custom
		/// value is replaced only when both the stored list and the looked-up key are non-empty,
		/// otherwise the previous value stays.
		/// </summary>
		public void Action__RefreshControls()
		{
			// Catch exceptions
			try
			{

				#region Forward

				// split result received from Options
				string ParameterName_ForwardCustomStore1 = InputKeyboard.ForwardCustomStore.Substring(0, InputKeyboard.ForwardCustomStore.IndexOf('='));
				// Length here is total minus prefix minus one for the '='; for
				// "GAME.KeyboardSettings=Jump" that is 26 - 21 - 1 = 4, giving "Jump". A string
				// with no '=' makes IndexOf return -1 and Substring throw, which the catch
				// swallows, leaving this and every later key unresolved.
				string ParameterName_ForwardCustomStore2 = InputKeyboard.ForwardCustomStore.Substring(ParameterName_ForwardCustomStore1.Length + 1, InputKeyboard.ForwardCustomStore.Length - (ParameterName_ForwardCustomStore1.Length) - 1);

				if (PlayerPrefs.GetString(ParameterName_ForwardCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_ForwardCustomStore2, PlayerPrefs.GetString(ParameterName_ForwardCustomStore1).Split(',')) != string.Empty)
				{
					InputKeyboard.ForwardCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_ForwardCustomStore2, PlayerPrefs.GetString(ParameterName_ForwardCustomStore1).Split(','));
				}

				#endregion



				#region Right

				// split result received from Options
				string ParameterName_RightCustomStore1 = InputKeyboard.RightCustomStore.Substring(0, InputKeyboard.RightCustomStore.IndexOf('='));
				string ParameterName_RightCustomStore2 = InputKeyboard.RightCustomStore.Substring(ParameterName_RightCustomStore1.Length + 1, InputKeyboard.RightCustomStore.Length - (ParameterName_RightCustomStore1.Length) - 1);

				if (PlayerPrefs.GetString(ParameterName_RightCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_RightCustomStore2, PlayerPrefs.GetString(ParameterName_RightCustomStore1).Split(',')) != string.Empty)
				{
					InputKeyboard.RightCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_RightCustomStore2, PlayerPrefs.GetString(ParameterName_RightCustomStore1).Split(','));
				}

				#endregion

				#region Back

				// split result received from Options
				string ParameterName_BackCustomStore1 = InputKeyboard.BackCustomStore.Substring(0, InputKeyboard.BackCustomStore.IndexOf('='));
				string ParameterName_BackCustomStore2 = InputKeyboard.BackCustomStore.Substring(ParameterName_BackCustomStore1.Length + 1, InputKeyboard.BackCustomStore.Length - (ParameterName_BackCustomStore1.Length) - 1);

				if (PlayerPrefs.GetString(ParameterName_BackCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_BackCustomStore2, PlayerPrefs.GetString(ParameterName_BackCustomStore1).Split(',')) != string.Empty)
				{
					InputKeyboard.BackCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_BackCustomStore2, PlayerPrefs.GetString(ParameterName_BackCustomStore1).Split(','));
				}

				#endregion

				#region Left

				// split result received from Options
				string ParameterName_LeftCustomStore1 = InputKeyboard.LeftCustomStore.Substring(0, InputKeyboard.LeftCustomStore.IndexOf('='));
				string ParameterName_LeftCustomStore2 = InputKeyboard.LeftCustomStore.Substring(ParameterName_LeftCustomStore1.Length + 1, InputKeyboard.LeftCustomStore.Length - (ParameterName_LeftCustomStore1.Length) - 1);

				if (PlayerPrefs.GetString(ParameterName_LeftCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_LeftCustomStore2, PlayerPrefs.GetString(ParameterName_LeftCustomStore1).Split(',')) != string.Empty)
				{
					InputKeyboard.LeftCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_LeftCustomStore2, PlayerPrefs.GetString(ParameterName_LeftCustomStore1).Split(','));
				}

				#endregion

				#region Jump

				// split result received from Options
				string ParameterName_JumpCustomStore1 = InputKeyboard.JumpCustomStore.Substring(0, InputKeyboard.JumpCustomStore.IndexOf('='));
				string ParameterName_JumpCustomStore2 = InputKeyboard.JumpCustomStore.Substring(ParameterName_JumpCustomStore1.Length + 1, InputKeyboard.JumpCustomStore.Length - (ParameterName_JumpCustomStore1.Length) - 1);

				if (PlayerPrefs.GetString(ParameterName_JumpCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_JumpCustomStore2, PlayerPrefs.GetString(ParameterName_JumpCustomStore1).Split(',')) != string.Empty)
				{
					InputKeyboard.JumpCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_JumpCustomStore2, PlayerPrefs.GetString(ParameterName_JumpCustomStore1).Split(','));
				}

				#endregion


				#region Free Movement Down

				// The down key is resolved only when FreeMovement is on, since
				// CreateMovementDirection reads it only then.
				if (FreeMovement == true)
				{
					// split result received from Options
					string ParameterName_DownKeyCustomStore1 = InputKeyboard.DownKeyCustomStore.Substring(0, InputKeyboard.DownKeyCustomStore.IndexOf('='));
					string ParameterName_DownKeyCustomStore2 = InputKeyboard.DownKeyCustomStore.Substring(ParameterName_DownKeyCustomStore1.Length + 1, InputKeyboard.DownKeyCustomStore.Length - (ParameterName_DownKeyCustomStore1.Length) - 1);

					if (PlayerPrefs.GetString(ParameterName_DownKeyCustomStore1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_DownKeyCustomStore2, PlayerPrefs.GetString(ParameterName_DownKeyCustomStore1).Split(',')) != string.Empty)
					{
						InputKeyboard.DownCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_DownKeyCustomStore2, PlayerPrefs.GetString(ParameterName_DownKeyCustomStore1).Split(','));
					}
				}

				#endregion


				#region Rotation Keys


				// Rotation keys resolve from their own fields, not from Store copies, so calling
				// this method a second time tries to split an already resolved name; without an
				// '=' it throws into the catch.
				if (RotationManager.RotationType == _RotationManager._RotationType.TargetObject)
				{
					// Key to rotate
					if (RotationManager.KeyFromOptionsRegistry == true)
					{
						// split result received from Options
						string ParameterName_KeyToRotateFromOptionsRegistry1 = RotationManager.KeyToRotateFromOptionsRegistry.Substring(0, RotationManager.KeyToRotateFromOptionsRegistry.IndexOf('='));
						string ParameterName_KeyToRotateFromOptionsRegistry2 = RotationManager.KeyToRotateFromOptionsRegistry.Substring(ParameterName_KeyToRotateFromOptionsRegistry1.Length + 1, RotationManager.KeyToRotateFromOptionsRegistry.Length - (ParameterName_KeyToRotateFromOptionsRegistry1.Length) - 1);

						if (PlayerPrefs.GetString(ParameterName_KeyToRotateFromOptionsRegistry1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_KeyToRotateFromOptionsRegistry2, PlayerPrefs.GetString(ParameterName_KeyToRotateFromOptionsRegistry1).Split(',')) != string.Empty)
						{
							// The resolved name replaces the "Section=Name" string in place, so
							// the same field later serves as the key name for Input.GetKey.
							RotationManager.KeyToRotateFromOptionsRegistry = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_KeyToRotateFromOptionsRegistry2, PlayerPrefs.GetString(ParameterName_KeyToRotateFromOptionsRegistry1).Split(','));
						}
					}
				}
				else if (RotationManager.RotationType == _RotationManager._RotationType.Keys)
				{
					if (RotationManager.KeyFromOptionsRegistry == true)
					{


						#region Right

						// split result received from Options
						string ParameterName_RightKeyCustom1 = RotationManager.RightKeyCustom.Substring(0, RotationManager.RightKeyCustom.IndexOf('='));
						string ParameterName_RightKeyCustom2 = RotationManager.RightKeyCustom.Substring(ParameterName_RightKeyCustom1.Length + 1, RotationManager.RightKeyCustom.Length - (ParameterName_RightKeyCustom1.Length) - 1);

						if (PlayerPrefs.GetString(ParameterName_RightKeyCustom1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_RightKeyCustom2, PlayerPrefs.GetString(ParameterName_RightKeyCustom1).Split(',')) != string.Empty)
						{
							RotationManager.RightKeyCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_RightKeyCustom2, PlayerPrefs.GetString(ParameterName_RightKeyCustom1).Split(','));
						}

						#endregion

						#region Left

						// split result received from Options
						string ParameterName_LeftKeyCustom1 = RotationManager.LeftKeyCustom.Substring(0, RotationManager.LeftKeyCustom.IndexOf('='));
						string ParameterName_LeftKeyCustom2 = RotationManager.LeftKeyCustom.Substring(ParameterName_LeftKeyCustom1.Length + 1, RotationManager.LeftKeyCustom.Length - (ParameterName_LeftKeyCustom1.Length) - 1);

						if (PlayerPrefs.GetString(ParameterName_LeftKeyCustom1) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_LeftKeyCustom2, PlayerPrefs.GetString(ParameterName_LeftKeyCustom1).Split(',')) != string.Empty)
						{
							RotationManager.LeftKeyCustom = EssKIT_Options.Action__OPTIONS_GetKey(ParameterName_LeftKeyCustom2, PlayerPrefs.GetString(ParameterName_LeftKeyCustom1).Split(','));
						}

						#endregion

					}
				}

				#endregion


			}
			catch
			{
				// Something goes wrong
			}
		}



		// Update is called once per frame
		void Update()
		{
			// Executing movement only via CharacterController component
			if (MovementType == _MovementType.CharacterController)
			{

				#region Movement

				// Check if controller is initialized
				if (Character_Controller.CHAR_Controller == null)
					return;

				// The grounded branch rebuilds MoveDirection from input each frame; while airborne
				// without FreeMovement it keeps the last direction and only gravity changes y, so
				// horizontal speed carries through the jump.
				if (Character_Controller.CHAR_Controller.isGrounded == true && FreeMovement == false)
				{
					// Create movement direction onto input keys pressing
					MoveDirection = this.CreateMovementDirection();

					// Configure move direction (to various local transforms?)
					if (MoveToDirection == _MoveToDirection.Self)
						MoveDirection = SourceTarget.transform.TransformDirection(MoveDirection);
					else if (MoveToDirection == _MoveToDirection.Object)
						MoveDirection = MoveToDirectionObject.TransformDirection(MoveDirection);


					// Calculate speed to move side
					MoveDirection *= Character_Controller.CHAR_Speed;


					// 2D configuration
					if (Dimension2D == true)
					{
						// With Dimension2D, the X lock zeroes world x and any other lock zeroes z,
						// after the local-to-world transform so the lock applies in world space.
						if (LockDimension == _LockDimension.X)
							MoveDirection.x = 0;
						else
							MoveDirection.z = 0;
					}


					// Has ability to jump
					if (Character_Controller.CHAR_EnableJump == true)
					{
						// The jump sets y directly to the jump force while grounded; holding the
						// key keeps resetting it each grounded frame.
						if (InputKeyboard.LoadInputFromOptionsRegistry == true) // Variables "Custom", try to load custom forward, back, left, right inputs
						{
							// jump
							if (Input.GetKey(InputKeyboard.JumpCustom) == true)
							{
								// Move to Y world direction to create jumping
								MoveDirection.y = Character_Controller.CHAR_JumpForce;
							}
						}
						else
						{
							// jump
							if (Input.GetKey(InputKeyboard.Jump) == true)
							{
								// Move to Y world direction to create jumping
								MoveDirection.y = Character_Controller.CHAR_JumpForce;
							}
						}

					}




				}
				else if (FreeMovement == true) // Free movement: can run and fly (no jumping and gravity, up and forces need to be used)
				{
					// Create movement direction onto input keys pressing
					MoveDirection = this.CreateMovementDirection();

					// Configure move direction (to various local transforms?)
					if (MoveToDirection == _MoveToDirection.Self)
						MoveDirection = SourceTarget.transform.TransformDirection(MoveDirection);
					else if (MoveToDirection == _MoveToDirection.Object)
						MoveDirection = MoveToDirectionObject.TransformDirection(MoveDirection);


					// Calculate speed to move side
					MoveDirection *= Character_Controller.CHAR_Speed;


					// 2D configuration
					if (Dimension2D == true)
					{
						// Same world-axis lock as the grounded branch; y is left alone so free
						// flight up and down still works.
						if (LockDimension == _LockDimension.X)
							MoveDirection.x = 0;
						else
							MoveDirection.z = 0;
					}

				}


				// Affects on gravity if free movement is not active
				if (FreeMovement == false)
				{
					// Add gravity
					MoveDirection.y -= Character_Controller.CHAR_Gravity * Time.deltaTime;
				}



				// Move
				Character_Controller.CHAR_Controller.Move(MoveDirection * Time.deltaTime);


				// Affects on sound
				if (Character_Controller.CHAR_Controller.velocity.magnitude > 0.3f && mngr.A_MovementSound.volume < 1) // run volume
				{
					// Fades at 2 units per second, so volume goes from 0 to 1 in about half a
					// second; 0.3 is the speed threshold between moving and idle. This needs a
					// GameManager in the scene, found in Awake.
					mngr.A_MovementSound.volume += Time.deltaTime * 2;
				}
				else if (Character_Controller.CHAR_Controller.velocity.magnitude <= 0.3f && mngr.A_MovementSound.volume >= 0) // idles volume
				{
					// The check is >= 0, so one last step can push the value below zero before the
					// fade stops.
					mngr.A_MovementSound.volume -= Time.deltaTime * 2;
				}
				#endregion

			}


			#region Rotation



			// Rotation runs for every movement type, including None and RigidbodyController, and
			// reads this.transform rather than SourceTarget.
			if (this.RotationManager.RotationType == _RotationManager._RotationType.TargetObject) // Rotate via target
			{
				Vector3 newDir2 = this.transform.rotation.eulerAngles;


				#region Check if need key to rotate
				// An early return here leaves the rest of Update; movement has already run by this
				// point, so only rotation is skipped.
				if (RotationManager.RotateAfterKeyClick == true) // need pressing rotation key firstly
				{
					if (RotationManager.KeyFromOptionsRegistry == true) // registry key
					{

						// Check if not pressed
						if (Input.GetKey(RotationManager.KeyToRotateFromOptionsRegistry) == false)
							return;

					}
					else // inspector
					{

						// Check if not pressed
						if (Input.GetKey(RotationManager.KeyToRotate) == false)
							return;

					}
				}
				#endregion


				// Check if we need to rotate via direction to cursor
				if (RotationManager.UseCursorAsTarget == true)
				{
					// Calculate angle
					Vector3 pos = Camera.main.WorldToScreenPoint(this.transform.position);
					Vector3 dir = Input.mousePosition - pos;
					// The angle is measured in screen space from the object's screen position to
					// the cursor, then applied around world Z, which suits a 2D view.
					float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;


					// Rotate to mouse cursor
					SourceTarget.transform.rotation = Quaternion.Lerp(SourceTarget.transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), RotationManager.RotationSpeed * Time.deltaTime);
				}
				else
				{
					// Check if rotation target is connected
					if (RotationManager.Target == null)
						return;


					// Calculate rotation
					newDir2 = Quaternion.LookRotation(SourceTarget.transform.position - RotationManager.Target.position).eulerAngles;


					// Turn to the opposite direction
					if (RotationManager.Reversed == true) newDir2.y += 180f;


					// Check rotation axis
					if (RotationManager.IgnoreAxis_X == true) newDir2.x = 0;
					// Zeroing an Euler component after LookRotation pins that axis to 0 degrees
					// rather than keeping the current angle.
					if (RotationManager.IgnoreAxis_Y == true) newDir2.y = 0;
					if (RotationManager.IgnoreAxis_Z == true) newDir2.z = 0;


					// Execute rotation
					this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(newDir2), RotationManager.RotationSpeed * Time.deltaTime);
				}
			}
			else if (this.RotationManager.RotationType == _RotationManager._RotationType.Keys) // Rotate via keyboard
			{
				
				#region Left Right
				// Keys rotation turns by RotationSpeed degrees per second; with both keys held the
				// left key wins because it is checked last.
				if (this.RotationManager.AllowedDirections == _RotationManager._AllowedDirections.LeftRight)
				{
					// Check if keys from options registry are allowed
					if (RotationManager.KeyFromOptionsRegistry == true)
					{

						Vector3 lookDir = Vector3.zero;

						if (Input.GetKey(this.RotationManager.RightKeyCustom))
							lookDir.y = 1;
						if (Input.GetKey(this.RotationManager.LeftKeyCustom))
							lookDir.y = -1;


						// Rotate uses local space by default, so the Y turn follows the object's
						// own up axis.
						this.transform.Rotate(lookDir * this.RotationManager.RotationSpeed * Time.deltaTime);
					}
					else
					{
						// DEFAULT KEYS

						Vector3 lookDir = Vector3.zero;

						if (Input.GetKey(this.RotationManager.RightKey))
							lookDir.y = 1;
						if (Input.GetKey(this.RotationManager.LeftKey))
							lookDir.y = -1;


						this.transform.Rotate(lookDir * this.RotationManager.RotationSpeed * Time.deltaTime);
					}
				}
				#endregion


				#region Up Down
				else if (this.RotationManager.AllowedDirections == _RotationManager._AllowedDirections.UpDown)
				{
					// Check if keys from options registry are allowed
					if (RotationManager.KeyFromOptionsRegistry == true)
					{

						Vector3 lookDir = Vector3.zero;

						// UpDown reuses the right and left keys to pitch around local X, right
						// giving +1 and left -1.
						if (Input.GetKey(this.RotationManager.RightKeyCustom))
							lookDir.x = 1;
						if (Input.GetKey(this.RotationManager.LeftKeyCustom))
							lookDir.x = -1;


						this.transform.Rotate(lookDir * this.RotationManager.RotationSpeed * Time.deltaTime);
					}
					else
					{
						// DEFAULT KEYS
						Vector3 lookDir = Vector3.zero;

						if (Input.GetKey(this.RotationManager.RightKey))
							lookDir.x = 1;
						if (Input.GetKey(this.RotationManager.LeftKey))
							lookDir.x = -1;


						this.transform.Rotate(lookDir * this.RotationManager.RotationSpeed * Time.deltaTime);
					}
				}
				#endregion
			}
			#endregion
		}



		/// <summary>
		/// Rigidbody movement runs here so forces and position changes line up with physics steps.
		/// </summary>
		void FixedUpdate()
		{
			// Executing movement via RigidbodyController component
			if (this.MovementType == _MovementType.RigidbodyController)
			{

				#region Movement


				// Check if controller is initialized
				if (Rigidbody_Controller.RIG_Controller == null)
					return;


				// Create movement direction onto input keys pressing
				MoveDirection = this.CreateMovementDirection();

				// Configure move direction (to various local transforms?)
				if (MoveToDirection == _MoveToDirection.Self)
					MoveDirection = SourceTarget.transform.TransformDirection(MoveDirection);
				else if (MoveToDirection == _MoveToDirection.Object)
					MoveDirection = MoveToDirectionObject.TransformDirection(MoveDirection);


				// Calculate speed to move side
				MoveDirection *= Rigidbody_Controller.RIG_Speed;


				// 2D configuration
				if (Dimension2D == true)
				{
					if (LockDimension == _LockDimension.X)
						MoveDirection.x = 0;
					else
						MoveDirection.z = 0;
				}



				// Has ability to jump
				if (Rigidbody_Controller.RIG_EnableJump == true)
				{
					// Check whether jumping needs ground touching
					if (Rigidbody_Controller.RIG_AlwaysJump == false)
					{
						// Jump only when ground touching
						if (this.IsGrounded() == true)
						{
							// GetKeyDown in FixedUpdate can miss presses that fall between physics
							// steps or register twice when several steps run in one frame.
							if (InputKeyboard.LoadInputFromOptionsRegistry == true) // Variables "Custom", try to load custom forward, back, left, right inputs
							{
								// jump
								if (Input.GetKeyDown(InputKeyboard.JumpCustom) == true)
								{
									// Move to Y world direction to create jumping
									Rigidbody_Controller.RIG_Controller.AddForce(Vector3.up * Rigidbody_Controller.RIG_JumpForce * 100f);
								}
							}
							else
							{
								// jump
								if (Input.GetKeyDown(InputKeyboard.Jump) == true)
								{
									// Move to Y world direction to create jumping
									Rigidbody_Controller.RIG_Controller.AddForce(Vector3.up * Rigidbody_Controller.RIG_JumpForce * 100f);
								}
							}
						}

					}
					else // Ignoring IsGrounded() check
					{
						if (InputKeyboard.LoadInputFromOptionsRegistry == true) // Variables "Custom", try to load custom forward, back, left, right inputs
						{
							// jump
							if (Input.GetKeyDown(InputKeyboard.JumpCustom) == true)
							{
								// Move to Y world direction to create jumping
								Rigidbody_Controller.RIG_Controller.AddForce(Vector3.up * Rigidbody_Controller.RIG_JumpForce * 100f);
							}
						}
						else
						{
							// jump
							if (Input.GetKeyDown(InputKeyboard.Jump) == true)
							{
								// Move to Y world direction to create jumping
								Rigidbody_Controller.RIG_Controller.AddForce(Vector3.up * Rigidbody_Controller.RIG_JumpForce * 100f);
							}
						}
					}

				}


				// Move
				if (Rigidbody_Controller.RIG_ForceMode == _Rigidbody._RIG_ForceMode.Fluent)
				{
					// Fluent writes Rigidbody.position directly, scaled by the fixed delta time;
					// speed 5 moves 0.1 per step at the default 0.02.
					Rigidbody_Controller.RIG_Controller.position += MoveDirection * Time.deltaTime;
				}
				else if (Rigidbody_Controller.RIG_ForceMode == _Rigidbody._RIG_ForceMode.Acceleration)
				{
					// Acceleration and Impulse take MoveDirection without delta time; Impulse adds
					// the full vector every physics step while a key is held.
					Rigidbody_Controller.RIG_Controller.AddForce(MoveDirection, ForceMode.Acceleration);
				}
				else if (Rigidbody_Controller.RIG_ForceMode == _Rigidbody._RIG_ForceMode.Impulse)
				{
					Rigidbody_Controller.RIG_Controller.AddForce(MoveDirection, ForceMode.Impulse);
				}
				#endregion
			}
		}



		/// <summary>
		/// Each axis is -1, 0 or 1, with no normalisation, so a diagonal is about 1.41 times
		/// faster. When opposite keys are pressed the later check wins: back over forward, left
		/// over right, and up over down.
		/// </summary>
		Vector3 CreateMovementDirection()
		{
			// Create movement direction onto input keys pressing
			Vector3 MoveDirection = new Vector3();


			if (InputKeyboard.LoadInputFromOptionsRegistry == true) // Variables "Custom", try to load custom forward, back, left, right inputs
			{
				// Calculate and create movement direction
				if (Input.GetKey(InputKeyboard.ForwardCustom) == true)
				{
					MoveDirection.z = 1;
				}


				if (Input.GetKey(InputKeyboard.RightCustom) == true)
				{
					MoveDirection.x = 1;
				}


				if (Input.GetKey(InputKeyboard.BackCustom) == true)
				{
					MoveDirection.z = -1;
				}


				if (Input.GetKey(InputKeyboard.LeftCustom) == true)
				{
					MoveDirection.x = -1;
				}


				// Free movement input
				if (FreeMovement == true)
				{
					if (Input.GetKey(InputKeyboard.DownCustom) == true)
					{
						MoveDirection.y = -1;
					}


					if (Input.GetKey(InputKeyboard.JumpCustom) == true)
					{
						MoveDirection.y = 1;
					}
				}

			}
			else
			{
				// Calculate and create movement direction
				if (Input.GetKey(InputKeyboard.Forward) == true)
				{
					MoveDirection.z = 1;
				}


				if (Input.GetKey(InputKeyboard.Right) == true)
				{
					MoveDirection.x = 1;
				}


				if (Input.GetKey(InputKeyboard.Back) == true)
				{
					MoveDirection.z = -1;
				}


				if (Input.GetKey(InputKeyboard.Left) == true)
				{
					MoveDirection.x = -1;
				}


				// Free movement input
				if (FreeMovement == true)
				{
					if (Input.GetKey(InputKeyboard.Down) == true)
					{
						MoveDirection.y = -1;
					}


					if (Input.GetKey(InputKeyboard.Jump) == true)
					{
						MoveDirection.y = 1;
					}
				}
			}



			return MoveDirection;
		}




		/// <summary>
		/// Casts 1 unit straight down from the pivot, so it only finds ground when the pivot is
		/// within a unit of it, and any collider including the character's own can count.
		/// </summary>
		bool IsGrounded() // do a ray cast from the bottom of our character to see if the distance['1f'] from it to the ground is a certain value
		{
			return Physics.Raycast(SourceTarget.transform.position, Vector3.down, 1);
		}




		float AngleBetweenTwoPoints(Vector3 a, Vector3 b) // calculate angle between two vectors
		{
			return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
		}
		#endregion



		#region Classses
		[System.Serializable]
		public class _CharacterController
		{
			public CharacterController CHAR_Controller; // Object for movement

			// Movement
			public float CHAR_Speed = 5;
			/// <summary>
			/// Gravity acts in units per second squared; 20 removes 20 from the vertical speed each
			/// second.
			/// </summary>
			public float CHAR_Gravity = 20;

			// Jump
			public bool CHAR_EnableJump = true;
			public float CHAR_JumpForce = 8;
		}




		[System.Serializable]
		public class _Rigidbody
		{
			public Rigidbody RIG_Controller; // Object for movement


			/// <summary>
			/// When true, jumping skips the ground check and is allowed in mid-air.
			/// </summary>
			public bool RIG_AlwaysJump;


			public float RIG_Speed = 5; // Speed to move


			public enum _RIG_ForceMode // Method of moving
			{
				Acceleration, Impulse, Fluent
			}

			public _RIG_ForceMode RIG_ForceMode = _RIG_ForceMode.Fluent;


			// Properties
			public bool RIG_EnableJump = true;
			public float RIG_JumpForce = 3;
		}




		[System.Serializable]
		public class _RotationManager
		{
			// Settings
			public bool IgnoreAxis_X;
			public bool IgnoreAxis_Y;
			public bool IgnoreAxis_Z;
			public float RotationSpeed = 8;


			public enum _RotationType { Disabled, TargetObject, Keys };
			public _RotationType RotationType;

			// Target rotation
			public bool UseCursorAsTarget; // rotate toward the mouse cursor on screen
			public Transform Target; // object to rotate relative to; if null no rotation happens

			public bool Reversed; // affects target rotation, to rotate from target in opposite direction

			public bool RotateAfterKeyClick; // rotate only after key click of KeyToRotate
			public KeyCode KeyToRotate = KeyCode.Mouse0; // keycode to rotate
			/// <summary>
			/// Also decides in Awake whether custom movement keys are resolved even when
			/// LoadInputFromOptionsRegistry is off.
			/// </summary>
			public bool KeyFromOptionsRegistry; // if options were found
			/// <summary>
			/// Holds a "Section=Name" string before resolving and the key name after; Input.GetKey
			/// throws on a name it does not know.
			/// </summary>
			public string KeyToRotateFromOptionsRegistry = "GAME.KeyboardSettings=MouseHold"; // if options were found


			// Keys rotation
			public enum _AllowedDirections { UpDown, LeftRight };
			public _AllowedDirections AllowedDirections = _AllowedDirections.LeftRight;
			public KeyCode RightKey = KeyCode.D; // keycode to rotate right
			public KeyCode LeftKey = KeyCode.A; // keycode to rotate left
			public string RightKeyCustom = "GAME.KeyboardSettings=Right"; // if options were found
			public string LeftKeyCustom = "GAME.KeyboardSettings=Left"; // if options were found
		}



		[System.Serializable]
		public class _InputKeyboard
		{
			// Keyboard
			public KeyCode Forward = KeyCode.W;
			public KeyCode Right = KeyCode.D;
			public KeyCode Back = KeyCode.S;
			public KeyCode Left = KeyCode.A;
			public KeyCode Jump = KeyCode.Space;
			public KeyCode Down = KeyCode.C;



			// New key inputs, in case loading info from Options
			public bool LoadInputFromOptionsRegistry;
			// Registry keys in case if Options are not them will pick defaults
			public string ForwardCustom = "GAME.KeyboardSettings=Forward";
			public string RightCustom = "GAME.KeyboardSettings=Right";
			public string BackCustom = "GAME.KeyboardSettings=Back";
			public string LeftCustom = "GAME.KeyboardSettings=Left";

			public string JumpCustom = "GAME.KeyboardSettings=Jump";
			public string DownCustom = "GAME.KeyboardSettings=Down";


			// Store for script
			public string ForwardCustomStore;
			public string RightCustomStore;
			public string BackCustomStore;
			public string LeftCustomStore;

			public string JumpCustomStore;
			public string DownKeyCustomStore;

		}



		// Enums
		public enum _MovementType { None, CharacterController, RigidbodyController };
		public enum _MoveToDirection { World, Self, Object };
		public enum _LockDimension { X, Z };
		#endregion

	}
}
