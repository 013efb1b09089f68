/*
 * Runs one configurable action when a chosen input or physics event occurs, then optionally passes
 * control to further triggers and switches itself off. Unity calls Update and the mouse, trigger
 * and collision callbacks; each one compares etEventSelection and its own sub-type and returns at
 * once unless it is the selected source, so a single source drives the component. Every accepted
 * event ends in etEvent_RenderEventTrigger, which reads the nested etEventSector settings to pick
 * one action category, passing the touching or clicked object as sender where there is one. After
 * the action it calls each listed next trigger without a sender, then disables and/or destroys its
 * own GameObject. Two coroutines spread instantiation and transform changes over time, and they
 * start only when this object stays active after the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; //YOU NEED THE UI LIBRARY TO USE UI COMPONENTS IN UNITY!
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Essential_Kit
{
	/// <summary>
	/// Settings are public fields set in the Inspector. Event handling overwrites a few of them at
	/// run time: Awake may replace the custom key string, the Rigidbody category may replace
	/// RigidbodyForEvent.Target, and the transform coroutine may replace the transform target.
	/// Apart from those, the only state kept between frames is the raycast entry flag.
	/// </summary>
	public class EssKIT_EventTrigger : MonoBehaviour
	{
		//COMPONENTS
		//--------------------------------------------------

		public enum etEventSelection_Internal { Mouse, Keyboard, Collision, Raycast, Trigger, None }
		/// <summary>
		/// Picks the single event source; handlers for every other source return immediately. None
		/// matches no handler, so with None the action runs only when another trigger or a script
		/// calls etEvent_RenderEventTrigger directly.
		/// </summary>
		public etEventSelection_Internal etEventSelection = etEventSelection_Internal.Mouse;

		public enum etEventType_TriggerInternal { OnTriggerEnter, OnTriggerStay, OnTriggerExit }
		/// <summary>
		/// Read only when the source is Trigger; each of the three trigger callbacks compares
		/// against its own value.
		/// </summary>
		public etEventType_TriggerInternal etEventType_Trigger = etEventType_TriggerInternal.OnTriggerEnter;

		public enum etEventType_CollisionInternal { OnCollisionEnter, OnCollisionStay, OnCollisionExit }
		public etEventType_CollisionInternal etEventType_Collision = etEventType_CollisionInternal.OnCollisionEnter;

		public enum etEventType_RaycastInternal { RaycastStay, RaycastExit }
		/// <summary>
		/// RaycastStay fires on every frame an allowed hit persists; RaycastExit fires once, on the
		/// first frame after such a hit stops, by way of etRaycastEvent_EntryStorage.
		/// </summary>
		public etEventType_RaycastInternal etEventType_Raycast = etEventType_RaycastInternal.RaycastStay;
		/// <summary>
		/// True casts a thin ray with Physics.Raycast; false sweeps a sphere of
		/// etEventType_Raycast_Radius with Physics.SphereCast. Both start at this transform's
		/// position and point along its forward axis.
		/// </summary>
		public bool etEventType_Raycast_Linear;
		/// <summary>
		/// Maximum cast distance in world units, shared by both cast kinds; the radius below
		/// matters only for the sphere cast.
		/// </summary>
		public float etEventType_Raycast_Length = 1f;
		public float etEventType_Raycast_Radius = 0.5f;

		/// <summary>
		/// When true, any hit or contact counts; when false, only objects whose tag equals
		/// etTagForAllowedEntities do. Mouse and keyboard events ignore both fields.
		/// </summary>
		public bool etAllowAllEntities;
		public string etTagForAllowedEntities = "Player";

		/// <summary>
		/// OnMouseOver repeats on every frame the cursor stays over the collider; the other three
		/// fire once per crossing or press.
		/// </summary>
		public enum etEventType_MouseInternal { OnMouseEnter, OnMouseOver, OnMouseExit, OnMouseDown }
		public etEventType_MouseInternal etEventType_Mouse = etEventType_MouseInternal.OnMouseEnter;

		/// <summary>
		/// KeyDown and KeyUp fire once per transition of the key, KeyPressed on every frame it is
		/// held.
		/// </summary>
		public enum etEventType_KeyboardInternal { KeyDown, KeyUp, KeyPressed }
		public etEventType_KeyboardInternal etEventType_Keyboard = etEventType_KeyboardInternal.KeyDown;

		/// <summary>
		/// Read only on the Keyboard path, in Awake and Update: true makes the key test use the key
		/// name string below, false uses the KeyCode field.
		/// </summary>
		public bool etEventSelection_Mouse_SpecialKeyInput;
		public KeyCode etEventSelection_Mouse_Input = KeyCode.None;
		/// <summary>
		/// Starts as "prefsKey=entry" text that Awake may resolve; whatever string remains after
		/// Awake is passed to Input.GetKeyDown, GetKey or GetKeyUp as a key name.
		/// </summary>
		public string etEventSelection_Mouse_CustomSpecialInput = "GAME.KeyboardSettings=MouseDown";

		public enum etEventCustom_Internal { AddToVariable, EqualVariable, TakeFromVariable }
		/// <summary>
		/// Mode for the Custom category only: set, add to, or subtract from the target field. It
		/// lives on the outer class, not inside etEventSector.
		/// </summary>
		public etEventCustom_Internal etEventCustom = etEventCustom_Internal.AddToVariable;

		/// <summary>
		/// Holds every action's settings; etEvent_RenderEventTrigger reads only the fields
		/// belonging to the current etEventActionCategory.
		/// </summary>
		public etEventSectorInternal etEventSector;

		[Serializable]
		public class etEventSectorInternal
		{
			public enum etEventActionCategoryInternal
			{
				/// <summary>
				/// Each value maps to one branch of the else-if chain in
				/// etEvent_RenderEventTrigger, so at most one action runs per call.
				/// </summary>
				Text, Image, Instantiate, Color, Destroy, Activation, Transform, Animation, Rigidbody, OpenWeb, SaveLoad, LoadLevel, UnityEvent, Custom, Debug
			}
			public etEventActionCategoryInternal etEventActionCategory = etEventActionCategoryInternal.Text;

			public enum etEvent_catTEXT_TypeInternal { TextMesh, UIText }
			public etEvent_catTEXT_TypeInternal etEvent_catTEXT_Type = etEvent_catTEXT_TypeInternal.TextMesh;
			/// <summary>
			/// When true, the text comes from a public field of
			/// etEvent_catTEXT_ReadFromBehaviourTarget, looked up by the name in the next field
			/// through reflection, instead of etTEXT_SourceText.
			/// </summary>
			public bool etEvent_catTEXT_ReadFromBehaviour = false;
			public MonoBehaviour etEvent_catTEXT_ReadFromBehaviourTarget;
			public string etEvent_catTEXT_ReadFromBehaviourVariableProperty;

			[Multiline(3)]
			public string etTEXT_SourceText;
			public TextMesh etTEXT_TextMesh;
			public Text etTEXT_UIText;

			public enum etEvent_catIMAGE_TypeInternal { UIImage, Texture, Sprite }
			public etEvent_catIMAGE_TypeInternal etEvent_catIMAGE_Type = etEvent_catIMAGE_TypeInternal.UIImage;
			/// <summary>
			/// Required for the Image category: with no source texture the Image branch is skipped,
			/// and since no other branch matches Image, no action runs.
			/// </summary>
			public Texture2D etIMAGE_SourceTexture;
			public Image etIMAGE_UIImage;
			public MeshRenderer etIMAGE_Texture;
			public SpriteRenderer etIMAGE_Sprite;

			/// <summary>
			/// When true and a sender exists, the triggering object is copied instead of
			/// etEvent_catInstantiate_SourceToInstantiate.
			/// </summary>
			public bool etEvent_catInstantiate_TriggeredObject;
			public GameObject etEvent_catInstantiate_SourceToInstantiate;
			/// <summary>
			/// Supplies spawn position and rotation; if it is null the whole Instantiate branch is
			/// skipped.
			/// </summary>
			public Transform etEvent_catInstantiate_LocationToInstantiate;

			/// <summary>
			/// Counts above 1 spawn repeatedly; 1, 0 or a negative count each spawn exactly one
			/// copy through the single-copy branch.
			/// </summary>
			public int etEvent_catInstantiate_countOfInstantiations = 1;
			/// <summary>
			/// Seconds between spawns, used only by the coroutine path, which runs only when this
			/// object is neither disabled nor destroyed after the action.
			/// </summary>
			public float etEvent_catInstantiate_interval;
			public bool etEvent_catInstantiate_DestroyInInterval;
			/// <summary>
			/// Delay in seconds passed to Destroy for each copy, counted from that copy's own
			/// spawn.
			/// </summary>
			public float etEvent_catInstantiate_DestroyInterval = 5f;
			public bool etEvent_catInstantiate_AdditionalForce;
			/// <summary>
			/// Its forward axis is the push direction. It must be assigned whenever
			/// etEvent_catInstantiate_AdditionalForce is true, because each spawn path reads its
			/// transform.
			/// </summary>
			public Transform etEvent_catInstantiate_ForceDirection;
			/// <summary>
			/// Multiplies the unit forward vector, so it is the magnitude given to
			/// Rigidbody.AddForce in the default force mode; 100 along (0,0,1) gives (0,0,100).
			/// </summary>
			public float etEvent_catInstantiate_ForceValue = 100f;

			public Color etEvent_catColor_ChangeToColor;
			/// <summary>
			/// Each type writes one assigned target; the Material type writes the referenced
			/// material itself, so every renderer sharing it changes colour.
			/// </summary>
			public enum etEvent_catCOLOR_TypeInternal { UIImage, MeshRenderer, TextMesh, UIText, Material }
			public etEvent_catCOLOR_TypeInternal etEvent_catCOLOR_Type = etEvent_catCOLOR_TypeInternal.UIImage;
			public Image etCOLOR_UIImage;
			public MeshRenderer etCOLOR_MRenderer;
			public TextMesh etCOLOR_TextMesh;
			public Text etCOLOR_UIText;
			public Material etCOLOR_Material;
			/// <summary>
			/// Used only by the MeshRenderer colour type: when true and the sender has a Renderer,
			/// that renderer is tinted instead of etCOLOR_MRenderer.
			/// </summary>
			public bool etEvent_catCOLOR__TriggeredObject;

			/// <summary>
			/// When true and a sender exists, only the sender is destroyed and the target list is
			/// ignored.
			/// </summary>
			public bool etEvent_catDestroy__TriggeredObject;
			public GameObject[] etEvent_catDestroy_DestroyTargetObjects;

			/// <summary>
			/// Each flag independently swaps its list for the sender. Activation runs before
			/// deactivation, so an object in both lists, or a sender with both flags set, ends up
			/// inactive.
			/// </summary>
			public bool etEvent_catActivation__TriggeredObject;
			public bool etEvent_catDeActivation__TriggeredObject;
			public GameObject[] etEvent_catActivation_ActivateTargetObjects;
			public GameObject[] etEvent_catActivation_DeActivateTargetObjects;

			public bool etEvent_catTransform__TriggeredObject;
			public Transform etEvent_catTransform_TargetTransform;
			/// <summary>
			/// Written to localScale; the two vectors below are a world position and Euler angles
			/// in degrees for the world rotation.
			/// </summary>
			public Vector3 etEvent_catTransform_Scale = Vector3.one;
			public Vector3 etEvent_catTransform_MoveToLocation;
			public Vector3 etEvent_catTransform_RotateToRotation;
			/// <summary>
			/// Interpolation happens only when this object survives the action; otherwise the end
			/// values are applied at once.
			/// </summary>
			public bool etEvent_catTransform_EnableLinearInterpolation;
			/// <summary>
			/// Acts as a duration in seconds: the lerp factor is elapsed time divided by this
			/// value, so 0.25 finishes in a quarter of a second and larger values are slower.
			/// </summary>
			public float etEvent_catTransform_LerpSpeed = 0.25f;

			public bool etEvent_catAnimation__TriggeredObject;
			public Animation etEvent_catAnimation_TargetObjectWithAnim;
			/// <summary>
			/// When true and a clip is set, CrossFade is called with the clip's name, which the
			/// Animation component must already contain; otherwise Animation.Play runs its default
			/// clip.
			/// </summary>
			public bool etEvent_catAnimation_SpecificAnimation = false;
			public AnimationClip etEvent_catAnimation_AnimationToPlay;

			[Serializable]
			public class RigidbodyInternal
			{
				/// <summary>
				/// When true and the sender has a Rigidbody, Target is replaced by that body and
				/// stays replaced for later events.
				/// </summary>
				public bool TriggeredObject;
				public Rigidbody Target;
				[Space]
				public bool useGravity;
				public bool isKinematic = false;
				[Space]
				public Vector3 AddForceToDirection = Vector3.zero;
				public Vector3 AddTorqueToDirection = Vector3.zero;
				[Tooltip("Leave It Empty If It's Not Necessary")]
				public Transform AddForceToDirectionObject = null;
				/// <summary>
				/// One multiplier for the direction force, the torque and the object-forward force;
				/// at 0, all three calls add nothing.
				/// </summary>
				public float Force;
				[Space]
				public bool LockXRotation = false;
				public bool LockYRotation = false;
				public bool LockZRotation = false;
				[Space]
				public bool LockXPosition = false;
				public bool LockYPosition = false;
				public bool LockZPosition = false;
			}
			public RigidbodyInternal RigidbodyForEvent;

			public string etEvent_catOpenWeb_WebAddress = "https://google.com";

			/// <summary>
			/// True writes the named field's ToString text to PlayerPrefs under
			/// etEvent_catSaveLoad_KeyName; false reads that key back into the field.
			/// </summary>
			public bool etEvent_catSaveLoad_Save = true;
			public MonoBehaviour etEvent_catSaveLoad_Behaviour;
			public string etEvent_catSaveLoad_BehaviourVariable;
			public string etEvent_catSaveLoad_KeyName = "DefaultKey";

			/// <summary>
			/// When true and the name is not empty, the scene is loaded by that name through
			/// SceneManager.LoadScene.
			/// </summary>
			public bool etEvent_catLoadLevel_ByName = true;
			public string etEvent_catLoadLevel_LevelName = string.Empty;
			public EssKIT_LoadLevelSync etEvent_catLoadLevel_LvlSyncObj = null;

			public UnityEvent etEvent_catUnityEvent_Event;

			/// <summary>
			/// Custom category target: one public field found by name, changed according to the
			/// outer etEventCustom mode, with etEvent_catCustom_PropertyValue parsed to the field's
			/// current runtime type.
			/// </summary>
			public MonoBehaviour etEvent_catCustom_TargetBehaviour;
			public string etEvent_catCustom_PropertyName;
			public string etEvent_catCustom_PropertyValue;

			public string etEvent_catDebug_TextDebug = "Hello World!";
		}

		/// <summary>
		/// Deactivating this GameObject after each action makes the trigger fire once by default.
		/// Together with the flag below, it also decides whether repeated spawning and
		/// interpolation run as coroutines.
		/// </summary>
		public bool etDisableEventTriggerAfterAction = true;
		/// <summary>
		/// Destroys this GameObject after the action; it can be combined with disabling, and both
		/// then run.
		/// </summary>
		public bool etDestroyEventTriggerAfterAction = false;

		/// <summary>
		/// Each non-null entry runs its full action after this trigger's own action, with no
		/// sender, before this object is disabled or destroyed.
		/// </summary>
		public EssKIT_EventTrigger[] etNextEventTriggers;

		// DYNAMIC VARIABLES
		//--------------------------------------------------

		private bool etRaycastEvent_EntryStorage; //Used To Workaround OnRayCastExit

		// HELPER METHODS
		//--------------------------------------------------

		void Awake() //This Method gets called at the very beginning before all Start Methods
		{
			//This Method Is Only Executed If A Settings File With The Name Given In Our Current Component Exists... If Not The Value Of etEventSelection_Mouse_CustomSpecialInput Is Not Modified
			if (etEventSelection == etEventSelection_Internal.Keyboard)
			{
				// Runs only for the Keyboard source with named-key input on. The text before the
				// first '=' is a PlayerPrefs key and the rest is the entry name to look up. A
				// string with no '=' makes IndexOf return -1, and Substring then throws.
				if (etEventSelection_Mouse_SpecialKeyInput == true)
				{
					string etSettingsFileVariable = etEventSelection_Mouse_CustomSpecialInput.Substring(0, etEventSelection_Mouse_CustomSpecialInput.IndexOf('='));
					// Takes everything after the '='. With the default string, 31 characters long
					// with a 21-character key part, it starts at index 22 and takes 9 characters,
					// giving "MouseDown", while the key part is "GAME.KeyboardSettings".
					string etSettingsFileKeycodeVariable = etEventSelection_Mouse_CustomSpecialInput.Substring(etSettingsFileVariable.Length + 1, etEventSelection_Mouse_CustomSpecialInput.Length - etSettingsFileVariable.Length - 1);

					// PlayerPrefs.GetString returns an empty string for a missing key, so the
					// first test stops the lookup when nothing was saved. The stored value is
					// split on commas and handed to EssKIT_Options.Action__OPTIONS_GetKey; only a
					// non-empty answer replaces the key string, and the call is repeated to fetch
					// it.
					if (PlayerPrefs.GetString(etSettingsFileVariable) != string.Empty && EssKIT_Options.Action__OPTIONS_GetKey(etSettingsFileKeycodeVariable, PlayerPrefs.GetString(etSettingsFileVariable).Split(',')) != string.Empty)
					{
						etEventSelection_Mouse_CustomSpecialInput = EssKIT_Options.Action__OPTIONS_GetKey(etSettingsFileKeycodeVariable, PlayerPrefs.GetString(etSettingsFileVariable).Split(','));
					}
				}
			}
		}

		/// <summary>
		/// Polls only the two sources that Unity does not report through callbacks, key state and
		/// the forward cast; every other selection returns at the first check.
		/// </summary>
		void Update() //Executed Every Frame
		{
			if (etEventSelection != etEventSelection_Internal.Raycast && etEventSelection != etEventSelection_Internal.Keyboard)
			{
				return;
			}
			if (etEventSelection == etEventSelection_Internal.Keyboard) //EVENT TRIGGER - KEYBOARD
			{
				// Each mode tests either the key name string or the KeyCode, depending on
				// etEventSelection_Mouse_SpecialKeyInput. These calls pass no sender, so the
				// sender is null for every keyboard action.
				if (etEventType_Keyboard == etEventType_KeyboardInternal.KeyDown)
				{
					// GetKeyDown is true only on the frame the key goes down, giving one action
					// per press.
					if (etEventSelection_Mouse_SpecialKeyInput == true && Input.GetKeyDown(etEventSelection_Mouse_CustomSpecialInput))
					{
						etEvent_RenderEventTrigger();
					}
					else if (etEventSelection_Mouse_SpecialKeyInput == false && Input.GetKeyDown(etEventSelection_Mouse_Input))
					{
						etEvent_RenderEventTrigger();
					}
				}
				else if (etEventType_Keyboard == etEventType_KeyboardInternal.KeyPressed)
				{
					// Fires on every frame the key is held.
					if (etEventSelection_Mouse_SpecialKeyInput == true && Input.GetKey(etEventSelection_Mouse_CustomSpecialInput))
					{
						etEvent_RenderEventTrigger();
					}
					else if (etEventSelection_Mouse_SpecialKeyInput == false && Input.GetKey(etEventSelection_Mouse_Input))
					{
						etEvent_RenderEventTrigger();
					}
				}
				else if (etEventType_Keyboard == etEventType_KeyboardInternal.KeyUp)
				{
					// GetKeyUp is true only on the frame the key is released.
					if (etEventSelection_Mouse_SpecialKeyInput == true && Input.GetKeyUp(etEventSelection_Mouse_CustomSpecialInput))
					{
						etEvent_RenderEventTrigger();
					}
					else if (etEventSelection_Mouse_SpecialKeyInput == false && Input.GetKeyUp(etEventSelection_Mouse_Input))
					{
						etEvent_RenderEventTrigger();
					}
				}

				// Keyboard handling ends here, so the raycast code below never runs for the
				// Keyboard source.
				return;
			}

			bool _rayCast = false; //Used To Workaround OnRayCastExit
			RaycastHit _hitInfo = new RaycastHit(); //Null RayCast With Nothing To Hit

			// One cast per frame from this transform along transform.forward, up to
			// etEventType_Raycast_Length; the result chooses between the stay and exit bookkeeping
			// below.
			if (etEventType_Raycast_Linear == true)
			{
				_rayCast = Physics.Raycast(this.transform.position, this.transform.forward, out _hitInfo, etEventType_Raycast_Length);
			}
			else
			{
				// The sphere sweep also reports objects near the centre line, within the radius,
				// not just those directly on it.
				_rayCast = Physics.SphereCast(this.transform.position, etEventType_Raycast_Radius, this.transform.forward, out _hitInfo, etEventType_Raycast_Length);
			}

			if (_rayCast == true) //EVENT TRIGGER - RAYCAST
			{
				// Only the nearest hit is tested, so an object with another tag in front of an
				// allowed one counts as no allowed hit.
				if (etAllowAllEntities == false)
				{
					if (_hitInfo.collider.tag == etTagForAllowedEntities)
					{
						// The entry flag records that an allowed hit was seen, so the exit can
						// fire once when it ends. With RaycastExit and frames hit, hit, miss,
						// miss, the action fires only on the first miss, and the reset flag keeps
						// later misses silent.
						if (etRaycastEvent_EntryStorage == false) //Prepare To perform OnRayCastExit Functionality
						{
							etRaycastEvent_EntryStorage = true;
						}

						// Stay fires on every frame of the hit, repeating until the ray leaves or
						// the trigger disables itself.
						if (etEventType_Raycast == etEventType_RaycastInternal.RaycastStay)
						{
							etEvent_RenderEventTrigger();
						}
					}
					else
					{
						// Hitting an object with another tag counts as leaving: with the flag set,
						// Exit fires here and the flag is cleared.
						if (etRaycastEvent_EntryStorage == true)
						{
							if (etEventType_Raycast == etEventType_RaycastInternal.RaycastExit)
							{
								etEvent_RenderEventTrigger();
							}

							etRaycastEvent_EntryStorage = false;
						}
					}
				}
				else
				{
					// Same stay and exit bookkeeping as the tagged branch, without the tag test.
					if (_hitInfo.collider == true)
					{
						if (etRaycastEvent_EntryStorage == false) //Prepare To perform OnRayCastExit Functionality
						{
							etRaycastEvent_EntryStorage = true;
						}

						if (etEventType_Raycast == etEventType_RaycastInternal.RaycastStay)
						{
							etEvent_RenderEventTrigger();
						}
					}
					else
					{
						if (etRaycastEvent_EntryStorage == true)
						{
							if (etEventType_Raycast == etEventType_RaycastInternal.RaycastExit)
							{
								etEvent_RenderEventTrigger();
							}

							etRaycastEvent_EntryStorage = false;
						}
					}
				}
			}
			else
			{
				// Nothing was hit this frame. If an allowed hit was seen earlier, RaycastExit
				// fires once and the flag resets; RaycastStay does nothing here.
				if (etRaycastEvent_EntryStorage == true)
				{
					if (etEventType_Raycast == etEventType_RaycastInternal.RaycastExit)
					{
						etEvent_RenderEventTrigger();
					}

					etRaycastEvent_EntryStorage = false;
				}
			}
		}

		//METHODS
		//--------------------------------------------------

		void OnTriggerEnter(Collider other) //EVENT TRIGGER - TRIGGER || OnTriggerEnter
		{
			// The sender is the other collider's GameObject, so triggered-object options act on
			// whatever entered. Collider.tag is the tag of that collider's GameObject.
			if (etEventSelection != etEventSelection_Internal.Trigger || etEventType_Trigger != etEventType_TriggerInternal.OnTriggerEnter) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(other.gameObject);
			}
			else
			{
				if (other.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(other.gameObject);
				}
			}
		}
		void OnTriggerStay(Collider other) //EVENT TRIGGER - TRIGGER || OnTriggerStay
		{
			// Unity calls this on physics steps for as long as the overlap lasts, so the action
			// repeats at the physics rate until the trigger disables itself.
			if (etEventSelection != etEventSelection_Internal.Trigger || etEventType_Trigger != etEventType_TriggerInternal.OnTriggerStay) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(other.gameObject);
			}
			else
			{
				if (other.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(other.gameObject);
				}
			}
		}
		void OnTriggerExit(Collider other) //EVENT TRIGGER - TRIGGER || OnTriggerExit
		{
			// Fires once as the other collider leaves, with the leaving object as sender.
			if (etEventSelection != etEventSelection_Internal.Trigger || etEventType_Trigger != etEventType_TriggerInternal.OnTriggerExit) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(other.gameObject);
			}
			else
			{
				if (other.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(other.gameObject);
				}
			}
		}

		/// <summary>
		/// Collision.gameObject is the other body's object; it is used both for the tag test and as
		/// the sender.
		/// </summary>
		void OnCollisionEnter(Collision collision) //EVENT TRIGGER - COLLISION || OnCollisionEnter
		{
			if (etEventSelection != etEventSelection_Internal.Collision || etEventType_Collision != etEventType_CollisionInternal.OnCollisionEnter) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(collision.gameObject);
			}
			else
			{
				if (collision.gameObject.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(collision.gameObject);
				}
			}
		}
		/// <summary>
		/// Repeats on physics steps for as long as contact lasts.
		/// </summary>
		void OnCollisionStay(Collision collision) //EVENT TRIGGER - COLLISION || OnCollisionStay
		{
			if (etEventSelection != etEventSelection_Internal.Collision || etEventType_Collision != etEventType_CollisionInternal.OnCollisionStay) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(collision.gameObject);
			}
			else
			{
				if (collision.gameObject.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(collision.gameObject);
				}
			}
		}
		void OnCollisionExit(Collision collision) //EVENT TRIGGER - COLLISION || OnCollisionExit
		{
			if (etEventSelection != etEventSelection_Internal.Collision || etEventType_Collision != etEventType_CollisionInternal.OnCollisionExit) {return;}
			if (etAllowAllEntities == true)
			{
				etEvent_RenderEventTrigger(collision.gameObject);
			}
			else
			{
				if (collision.gameObject.tag == etTagForAllowedEntities)
				{
					etEvent_RenderEventTrigger(collision.gameObject);
				}
			}
		}

		/// <summary>
		/// Unity sends mouse events only to objects with a collider. The sender is this GameObject
		/// itself, so triggered-object options act on the object under the cursor.
		/// </summary>
		void OnMouseEnter() //EVENT TRIGGER - MOUSE || OnMouseEnter
		{
			if (etEventSelection != etEventSelection_Internal.Mouse || etEventType_Mouse != etEventType_MouseInternal.OnMouseEnter) {return;}
			etEvent_RenderEventTrigger(this.gameObject);
		}
		/// <summary>
		/// Runs on every frame the cursor stays over the collider, repeating the action.
		/// </summary>
		void OnMouseOver() //EVENT TRIGGER - MOUSE || OnMouseOver
		{
			if (etEventSelection != etEventSelection_Internal.Mouse || etEventType_Mouse != etEventType_MouseInternal.OnMouseOver) {return;}
			etEvent_RenderEventTrigger(this.gameObject);
		}
		void OnMouseExit() //EVENT TRIGGER - MOUSE || OnMouseExit
		{
			if (etEventSelection != etEventSelection_Internal.Mouse || etEventType_Mouse != etEventType_MouseInternal.OnMouseExit) {return;}
			etEvent_RenderEventTrigger(this.gameObject);
		}
		/// <summary>
		/// Fires when the button is pressed over the collider, not on release.
		/// </summary>
		void OnMouseDown() //EVENT TRIGGER - MOUSE || OnMouseDown
		{
			if (etEventSelection != etEventSelection_Internal.Mouse || etEventType_Mouse != etEventType_MouseInternal.OnMouseDown) {return;}
			etEvent_RenderEventTrigger(this.gameObject);
		}

		//INVOKE EVENT TRIGGER
		public void etEvent_RenderEventTrigger(GameObject sender = null)
		{
			// Text starts as the source field. If reading the named field through reflection
			// fails, for example on a wrong name or a null value, the error is logged and the
			// source text is still written.
			if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Text) //Change Text
			{
				string _etCurrentText = etEventSector.etTEXT_SourceText;

				if (etEventSector.etEvent_catTEXT_ReadFromBehaviour == true)
				{
					try
					{
						_etCurrentText = etEventSector.etEvent_catTEXT_ReadFromBehaviourTarget.GetType().GetField(etEventSector.etEvent_catTEXT_ReadFromBehaviourVariableProperty).GetValue(etEventSector.etEvent_catTEXT_ReadFromBehaviourTarget).ToString();
					}
					catch
					{
						Debug.LogError("Event Trigger - Property Settings: Could not read internal property from event. Please check if the current property name exists in the included monobehaviour.");
					}
				}

				// Only the component matching etEvent_catTEXT_Type is written; if that one is
				// unassigned, nothing changes.
				if (etEventSector.etEvent_catTEXT_Type == etEventSectorInternal.etEvent_catTEXT_TypeInternal.TextMesh && etEventSector.etTEXT_TextMesh != null)
				{
					etEventSector.etTEXT_TextMesh.text = _etCurrentText;
				}
				else if (etEventSector.etEvent_catTEXT_Type == etEventSectorInternal.etEvent_catTEXT_TypeInternal.UIText && etEventSector.etTEXT_UIText != null)
				{
					etEventSector.etTEXT_UIText.text = _etCurrentText;
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Image && etEventSector.etIMAGE_SourceTexture != null) //Change Image
			{
				// Sprite.Create covers the whole texture, from (0,0) to its width and height, with
				// the pivot at the bottom-left corner; a 256x128 texture gives a 256x128 rect. A
				// new sprite is built on every event.
				if (etEventSector.etEvent_catIMAGE_Type == etEventSectorInternal.etEvent_catIMAGE_TypeInternal.Sprite && etEventSector.etIMAGE_Sprite != null)
				{
					etEventSector.etIMAGE_Sprite.sprite = Sprite.Create(etEventSector.etIMAGE_SourceTexture, new Rect(Vector2.zero, new Vector2(etEventSector.etIMAGE_SourceTexture.width, etEventSector.etIMAGE_SourceTexture.height)), Vector2.zero);
				}
				else if (etEventSector.etEvent_catIMAGE_Type == etEventSectorInternal.etEvent_catIMAGE_TypeInternal.Texture && etEventSector.etIMAGE_Texture != null)
				{
					// Renderer.material gives this renderer its own material instance, so other
					// objects that share the material keep their texture.
					etEventSector.etIMAGE_Texture.material.mainTexture = etEventSector.etIMAGE_SourceTexture;
				}
				else if (etEventSector.etEvent_catIMAGE_Type == etEventSectorInternal.etEvent_catIMAGE_TypeInternal.UIImage && etEventSector.etIMAGE_UIImage != null)
				{
					etEventSector.etIMAGE_UIImage.sprite = Sprite.Create(etEventSector.etIMAGE_SourceTexture, new Rect(Vector2.zero, new Vector2(etEventSector.etIMAGE_SourceTexture.width, etEventSector.etIMAGE_SourceTexture.height)), Vector2.zero);
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Instantiate && etEventSector.etEvent_catInstantiate_LocationToInstantiate != null) //Instantiate Object
			{
				// More than one copy with a disable or destroy setting spawns every copy now, in
				// one loop, ignoring the interval; more than one copy otherwise goes through
				// InstantiateManager; a count of 1 or less spawns one copy. The loop exists
				// because a coroutine stops when its GameObject is disabled or destroyed and would
				// not finish.
				if (etEventSector.etEvent_catInstantiate_countOfInstantiations > 1)
				{
					if (etDisableEventTriggerAfterAction == true || etDestroyEventTriggerAfterAction == true)
					{
						for (int inst = 0; inst < etEventSector.etEvent_catInstantiate_countOfInstantiations; inst++)
						{
							GameObject _etInstantiatedObj = null;

							// Copying the sender clones the whole triggering object with its
							// components; with a mouse source the sender is this trigger's own
							// GameObject.
							if (etEventSector.etEvent_catInstantiate_TriggeredObject == true && sender != null)
							{
								_etInstantiatedObj = Instantiate(sender, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
							}
							else
							{
								_etInstantiatedObj = Instantiate(etEventSector.etEvent_catInstantiate_SourceToInstantiate, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
							}

							// Copies drop Unity's "(Clone)" suffix, whether the source prefab or the
							// triggered object was copied.
							_etInstantiatedObj.name = _etInstantiatedObj.name.Replace("(Clone)", string.Empty); //Remove (Clone) From Instantiated Name

							// Each copy gets its own timer: with a DestroyInterval of 5, a copy
							// made at 2 seconds is removed at 7 seconds.
							if (etEventSector.etEvent_catInstantiate_DestroyInInterval == true)
							{
								Destroy(_etInstantiatedObj, etEventSector.etEvent_catInstantiate_DestroyInterval);
							}

							if (etEventSector.etEvent_catInstantiate_AdditionalForce == true)
							{
								// A Rigidbody is added when missing so AddForce has a body to
								// push; the push is applied once, at spawn.
								if (_etInstantiatedObj.GetComponent<Rigidbody>() == null)
								{
									_etInstantiatedObj.AddComponent<Rigidbody>();
								}

								_etInstantiatedObj.GetComponent<Rigidbody>().AddForce(etEventSector.etEvent_catInstantiate_ForceDirection.transform.forward * etEventSector.etEvent_catInstantiate_ForceValue);
							}
						}
					}
					else
					{
						// The coroutine runs on this component, which stays active here because
						// neither disabling nor destroying is set.
						StartCoroutine(InstantiateManager(sender));
					}
				}
				else
				{
					// Same steps as one pass of the loop above: choose the source, spawn at the
					// location, strip the clone suffix, schedule destruction, then push.
					GameObject _etInstantiatedObj = null;

					if (etEventSector.etEvent_catInstantiate_TriggeredObject == true && sender != null)
					{
						_etInstantiatedObj = Instantiate(sender, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
					}
					else
					{
						_etInstantiatedObj = Instantiate(etEventSector.etEvent_catInstantiate_SourceToInstantiate, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
					}

					_etInstantiatedObj.name = _etInstantiatedObj.name.Replace("(Clone)", string.Empty); //Remove (Clone) From Instantiated Name

					if (etEventSector.etEvent_catInstantiate_DestroyInInterval == true)
					{
						Destroy(_etInstantiatedObj, etEventSector.etEvent_catInstantiate_DestroyInterval);
					}

					if (etEventSector.etEvent_catInstantiate_AdditionalForce == true)
					{
						if (_etInstantiatedObj.GetComponent<Rigidbody>() == null)
						{
							_etInstantiatedObj.AddComponent<Rigidbody>();
						}

						_etInstantiatedObj.GetComponent<Rigidbody>().AddForce(etEventSector.etEvent_catInstantiate_ForceDirection.transform.forward * etEventSector.etEvent_catInstantiate_ForceValue);
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Color) //Change Color
			{
				// Each colour type writes one assigned target; the MeshRenderer type may tint the
				// sender instead. If the chosen target is unassigned, nothing changes.
				if (etEventSector.etEvent_catCOLOR_Type == etEventSectorInternal.etEvent_catCOLOR_TypeInternal.UIImage && etEventSector.etCOLOR_UIImage != null)
				{
					etEventSector.etCOLOR_UIImage.color = etEventSector.etEvent_catColor_ChangeToColor;
				}
				else if (etEventSector.etEvent_catCOLOR_Type == etEventSectorInternal.etEvent_catCOLOR_TypeInternal.MeshRenderer)
				{
					// The sender's renderer is preferred when the flag is set; a sender without a
					// Renderer falls back to etCOLOR_MRenderer.
					if (etEventSector.etEvent_catCOLOR__TriggeredObject == true && sender != null && sender.GetComponent<Renderer>() != null && sender.GetComponent<Renderer>().material != null)
					{
						sender.GetComponent<Renderer>().material.color = etEventSector.etEvent_catColor_ChangeToColor;
					}
					else if (etEventSector.etCOLOR_MRenderer != null)
					{
						etEventSector.etCOLOR_MRenderer.material.color = etEventSector.etEvent_catColor_ChangeToColor;
					}
				}
				else if (etEventSector.etEvent_catCOLOR_Type == etEventSectorInternal.etEvent_catCOLOR_TypeInternal.TextMesh && etEventSector.etCOLOR_TextMesh != null)
				{
					etEventSector.etCOLOR_TextMesh.color = etEventSector.etEvent_catColor_ChangeToColor;
				}
				else if (etEventSector.etEvent_catCOLOR_Type == etEventSectorInternal.etEvent_catCOLOR_TypeInternal.UIText && etEventSector.etCOLOR_UIText != null)
				{
					etEventSector.etCOLOR_UIText.color = etEventSector.etEvent_catColor_ChangeToColor;
				}
				else if (etEventSector.etEvent_catCOLOR_Type == etEventSectorInternal.etEvent_catCOLOR_TypeInternal.Material && etEventSector.etCOLOR_Material != null)
				{
					etEventSector.etCOLOR_Material.color = etEventSector.etEvent_catColor_ChangeToColor;
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Destroy) //Destroy Object
			{
				// The sender takes priority when the flag is set and a sender exists; otherwise
				// every object in the target list is destroyed. Unity's Destroy takes effect at
				// the end of the frame, so these objects still exist for the rest of this call.
				if (etEventSector.etEvent_catDestroy__TriggeredObject == true && sender != null)
				{
					Destroy(sender);
				}
				else if (etEventSector.etEvent_catDestroy_DestroyTargetObjects.Length > 0)
				{
					foreach (GameObject DestroyObj in etEventSector.etEvent_catDestroy_DestroyTargetObjects)
					{
						Destroy(DestroyObj);
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Activation) //Activate / Deactivate Object
			{
				// With the flag off, the activate list is walked; with it on, only the sender is
				// activated, and nothing happens when there is no sender.
				if (etEventSector.etEvent_catActivation__TriggeredObject == false)
				{
					if (etEventSector.etEvent_catActivation_ActivateTargetObjects.Length > 0)
					{
						foreach (GameObject ActivateObj in etEventSector.etEvent_catActivation_ActivateTargetObjects)
						{
							ActivateObj.SetActive(true);
						}
					}
				}
				else
				{
					if (sender != null)
					{
						sender.SetActive(true);
					}
				}

				if (etEventSector.etEvent_catDeActivation__TriggeredObject == false)
				{
					if (etEventSector.etEvent_catActivation_DeActivateTargetObjects.Length > 0)
					{
						foreach (GameObject DeactivateObj in etEventSector.etEvent_catActivation_DeActivateTargetObjects)
						{
							DeactivateObj.SetActive(false);
						}
					}
				}
				else
				{
					if (sender != null)
					{
						sender.SetActive(false);
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Transform) //Transform Object
			{
				// Interpolation takes priority. The target choice is then made inside the
				// coroutine. When this object will be disabled or destroyed right after the
				// action, the coroutine would stop with it, so the end state is set at once below.
				if (etEventSector.etEvent_catTransform_EnableLinearInterpolation == true && etDisableEventTriggerAfterAction == false && etDestroyEventTriggerAfterAction == false)
				{
					// The coroutine receives the sender and chooses the target itself, overwriting
					// etEvent_catTransform_TargetTransform when the sender is used.
					StartCoroutine(TransformManager_Interpolation(sender));
				}
				else if (etEventSector.etEvent_catTransform__TriggeredObject == false)
				{
					// Instant path: world position, world rotation from Euler degrees, and local
					// scale are set in one step; (0,90,0) turns the object's forward axis to world
					// +X.
					if (etEventSector.etEvent_catTransform_TargetTransform != null)
					{
						etEventSector.etEvent_catTransform_TargetTransform.position = etEventSector.etEvent_catTransform_MoveToLocation;
						etEventSector.etEvent_catTransform_TargetTransform.rotation = Quaternion.Euler(etEventSector.etEvent_catTransform_RotateToRotation);
						etEventSector.etEvent_catTransform_TargetTransform.localScale = etEventSector.etEvent_catTransform_Scale;
					}
				}
				else
				{
					if (sender != null)
					{
						sender.transform.position = etEventSector.etEvent_catTransform_MoveToLocation;
						sender.transform.rotation = Quaternion.Euler(etEventSector.etEvent_catTransform_RotateToRotation);
						sender.transform.localScale = etEventSector.etEvent_catTransform_Scale;
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Animation) //Run Animation
			{
				// Uses the legacy Animation component. The else branch runs when the
				// triggered-object flag is on or no target is assigned, and it plays the sender's
				// Animation.
				if (etEventSector.etEvent_catAnimation__TriggeredObject == false && etEventSector.etEvent_catAnimation_TargetObjectWithAnim != null)
				{
					if (etEventSector.etEvent_catAnimation_SpecificAnimation == true && etEventSector.etEvent_catAnimation_AnimationToPlay != null)
					{
						etEventSector.etEvent_catAnimation_TargetObjectWithAnim.CrossFade(etEventSector.etEvent_catAnimation_AnimationToPlay.name);
					}
					else
					{
						etEventSector.etEvent_catAnimation_TargetObjectWithAnim.Play();
					}
				}
				else
				{
					if (etEventSector.etEvent_catAnimation_SpecificAnimation == true && etEventSector.etEvent_catAnimation_AnimationToPlay != null && sender.GetComponent<Animation>() != null)
					{
						sender.GetComponent<Animation>().CrossFade(etEventSector.etEvent_catAnimation_AnimationToPlay.name);
					}
					else if (sender.GetComponent<Animation>() != null)
					{
						sender.GetComponent<Animation>().Play();
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Rigidbody && etEventSector.RigidbodyForEvent.Target != null) //Set RigidBody Force
			{
				// Replacing Target writes back into the settings, so a later event without a
				// usable sender acts on this sender's body.
				if (etEventSector.RigidbodyForEvent.TriggeredObject && sender != null && sender.GetComponent<Rigidbody>() != null)
				{
					etEventSector.RigidbodyForEvent.Target = sender.GetComponent<Rigidbody>();
				}

				// Gravity and kinematic state are set before the forces below; Unity ignores
				// forces and torque on a body that is now kinematic.
				etEventSector.RigidbodyForEvent.Target.useGravity = etEventSector.RigidbodyForEvent.useGravity;
				etEventSector.RigidbodyForEvent.Target.isKinematic = etEventSector.RigidbodyForEvent.isKinematic;

				if (etEventSector.RigidbodyForEvent.AddForceToDirection != Vector3.zero)
				{
					etEventSector.RigidbodyForEvent.Target.AddForce(etEventSector.RigidbodyForEvent.AddForceToDirection * etEventSector.RigidbodyForEvent.Force);
				}

				if (etEventSector.RigidbodyForEvent.AddTorqueToDirection != Vector3.zero)
				{
					etEventSector.RigidbodyForEvent.Target.AddTorque(etEventSector.RigidbodyForEvent.AddTorqueToDirection * etEventSector.RigidbodyForEvent.Force);
				}

				if (etEventSector.RigidbodyForEvent.AddForceToDirectionObject != null)
				{
					// Pushes along the helper object's forward axis as it is at the moment of the
					// event; this adds on top of AddForceToDirection when both are set.
					etEventSector.RigidbodyForEvent.Target.AddForce(etEventSector.RigidbodyForEvent.AddForceToDirectionObject.forward * etEventSector.RigidbodyForEvent.Force);
				}

				// Each set flag ORs its own bit into constraints; locking Y position and Z
				// rotation adds FreezePositionY and FreezeRotationZ to whatever was already set.
				if (etEventSector.RigidbodyForEvent.LockXPosition == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezePositionX;
				}

				if (etEventSector.RigidbodyForEvent.LockYPosition == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezePositionY;
				}

				if (etEventSector.RigidbodyForEvent.LockZPosition == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezePositionZ;
				}

				if (etEventSector.RigidbodyForEvent.LockXRotation == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezeRotationX;
				}

				if (etEventSector.RigidbodyForEvent.LockYRotation == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezeRotationY;
				}

				if (etEventSector.RigidbodyForEvent.LockZRotation == true)
				{
					etEventSector.RigidbodyForEvent.Target.constraints |= RigidbodyConstraints.FreezeRotationZ;
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.OpenWeb && !string.IsNullOrEmpty(etEventSector.etEvent_catOpenWeb_WebAddress)) //Open Web Page
			{
				// Opens the address with the platform's default handler; an empty address skips
				// the branch, so no action runs.
				Application.OpenURL(etEventSector.etEvent_catOpenWeb_WebAddress);
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.SaveLoad)
			{
				// Saves the field's current value as text through ToString. This branch has no
				// try/catch, so a wrong field name or a null field value throws.
				if (etEventSector.etEvent_catSaveLoad_Save == true)
				{
					PlayerPrefs.SetString(etEventSector.etEvent_catSaveLoad_KeyName, etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).GetValue(etEventSector.etEvent_catSaveLoad_Behaviour).ToString());
				}
				else if (PlayerPrefs.HasKey(etEventSector.etEvent_catSaveLoad_KeyName))
				{
					// Nothing is loaded before the key was saved. The branch is picked by the
					// runtime type of the field's current value. Fields of other types are left
					// unchanged, and a null value throws here.
					if (etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).GetValue(etEventSector.etEvent_catSaveLoad_Behaviour).GetType() == typeof(string))
					{
						etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).SetValue(etEventSector.etEvent_catSaveLoad_Behaviour, PlayerPrefs.GetString(etEventSector.etEvent_catSaveLoad_KeyName));
					}
					else if (etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).GetValue(etEventSector.etEvent_catSaveLoad_Behaviour).GetType() == typeof(int))
					{
						// int.Parse throws when the key holds non-integer text.
						etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).SetValue(etEventSector.etEvent_catSaveLoad_Behaviour, int.Parse(PlayerPrefs.GetString(etEventSector.etEvent_catSaveLoad_KeyName)));
					}
					else if (etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).GetValue(etEventSector.etEvent_catSaveLoad_Behaviour).GetType() == typeof(float))
					{
						// Like the int case, text that does not parse as a float throws here.
						etEventSector.etEvent_catSaveLoad_Behaviour.GetType().GetField(etEventSector.etEvent_catSaveLoad_BehaviourVariable).SetValue(etEventSector.etEvent_catSaveLoad_Behaviour, float.Parse(PlayerPrefs.GetString(etEventSector.etEvent_catSaveLoad_KeyName)));
					}
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.LoadLevel)
			{
				// LoadScene in its default single mode replaces the currently loaded scenes.
				if (etEventSector.etEvent_catLoadLevel_ByName == true && etEventSector.etEvent_catLoadLevel_LevelName != string.Empty)
				{
					SceneManager.LoadScene(etEventSector.etEvent_catLoadLevel_LevelName);
				}
				else if (etEventSector.etEvent_catLoadLevel_LvlSyncObj != null)
				{
					SceneManager.LoadScene(etEventSector.etEvent_catLoadLevel_LevelName);
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.UnityEvent)
			{
				// Invokes every listener wired to the event, whether set in the Inspector or added
				// at run time.
				if (etEventSector.etEvent_catUnityEvent_Event != null)
				{
					etEventSector.etEvent_catUnityEvent_Event.Invoke();
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Custom && etEventSector.etEvent_catCustom_TargetBehaviour != null)
			{
				// One try block covers the whole Custom branch: a missing field name, a null field
				// value or a failed SetValue is caught and logged instead of stopping the chain
				// and self-disable below.
				try
				{
					// The runtime type of the field's current value picks the block. Each later
					// type check rereads the field, but a write never changes its type, so at most
					// one block writes.
					if (etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).GetType() == typeof(string))
					{
						if (etEventCustom == etEventCustom_Internal.EqualVariable)
						{
							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, etEventSector.etEvent_catCustom_PropertyValue);
						}
						else if (etEventCustom == etEventCustom_Internal.AddToVariable)
						{
							// Appends the value text: a field holding "Score" with value ":"
							// becomes "Score:".
							string _str_current = etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString();
							_str_current += etEventSector.etEvent_catCustom_PropertyValue;

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}
						else if (etEventCustom == etEventCustom_Internal.TakeFromVariable)
						{
							string _str_current = etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString();

							// Trims by length, not by content: with field "hello", both value "lo"
							// and value "xy" give "hel". A value longer than the field leaves it
							// unchanged.
							if (_str_current.Length >= etEventSector.etEvent_catCustom_PropertyValue.Length)
							{
								_str_current = _str_current.Substring(0, _str_current.Length - etEventSector.etEvent_catCustom_PropertyValue.Length);
							}

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}
					}

					if (etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).GetType() == typeof(int))
					{
						// A failed TryParse leaves 0, so EqualVariable with "abc" sets 0, while
						// Add and Take with "abc" leave the field unchanged. Field 10 with value
						// "5" becomes 15 with Add and 5 with Take; arithmetic is unchecked, so
						// int.MaxValue plus 1 wraps to int.MinValue.
						int etEvent_catCustom_PropertyValue_Convert = 0;

						if (etEventCustom == etEventCustom_Internal.EqualVariable)
						{
							int.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, etEvent_catCustom_PropertyValue_Convert);
						}
						else if (etEventCustom == etEventCustom_Internal.AddToVariable)
						{
							int _str_current = 0;
							int.TryParse(etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString(), out _str_current);
							int.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							_str_current += etEvent_catCustom_PropertyValue_Convert;

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}
						else if (etEventCustom == etEventCustom_Internal.TakeFromVariable)
						{
							int _str_current = 0;
							int.TryParse(etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString(), out _str_current);
							int.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							_str_current -= etEvent_catCustom_PropertyValue_Convert;

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}

					}
					if (etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).GetType() == typeof(float))
					{
						// Float modes mirror the int ones: field 2.5 with value "1.5" becomes 4
						// with Add. TryParse uses the current culture, so "1.5" counts as 0 where
						// the decimal separator is a comma.
						float etEvent_catCustom_PropertyValue_Convert = 0f;

						if (etEventCustom == etEventCustom_Internal.EqualVariable)
						{
							float.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, etEvent_catCustom_PropertyValue_Convert);
						}
						else if (etEventCustom == etEventCustom_Internal.AddToVariable)
						{
							float _str_current = 0f;
							float.TryParse(etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString(), out _str_current);
							float.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							_str_current += etEvent_catCustom_PropertyValue_Convert;

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}
						else if (etEventCustom == etEventCustom_Internal.TakeFromVariable)
						{
							float _str_current = 0f;
							float.TryParse(etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).ToString(), out _str_current);
							float.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

							_str_current -= etEvent_catCustom_PropertyValue_Convert;

							etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, _str_current);
						}

					}
					// Bool fields are always set to the parsed value, whatever etEventCustom says.
					// bool.TryParse accepts "true" or "false" in any letter case, and anything
					// else sets false.
					if (etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).GetValue(etEventSector.etEvent_catCustom_TargetBehaviour).GetType() == typeof(bool))
					{
						bool etEvent_catCustom_PropertyValue_Convert = false;
						bool.TryParse(etEventSector.etEvent_catCustom_PropertyValue, out etEvent_catCustom_PropertyValue_Convert);

						etEventSector.etEvent_catCustom_TargetBehaviour.GetType().GetField(etEventSector.etEvent_catCustom_PropertyName).SetValue(etEventSector.etEvent_catCustom_TargetBehaviour, etEvent_catCustom_PropertyValue_Convert);
					}
				}
				catch
				{
					Debug.LogError("Event Trigger - Property Settings: Could not change internal property from event. Please check if the current property name exists in the included monobehaviour. Please also notice - allowed datatypes are int, float and string");
				}
			}
			else if (etEventSector.etEventActionCategory == etEventSectorInternal.etEventActionCategoryInternal.Debug)
			{
				Debug.Log(etEventSector.etEvent_catDebug_TextDebug);
			}

			// Chained triggers run at once, in array order, each doing its own full action,
			// chaining and self-disable; they receive no sender.
			if (etNextEventTriggers.Length > 0)
			{
				foreach (EssKIT_EventTrigger eventTrigger in etNextEventTriggers)
				{
					if (eventTrigger != null)
					{
						eventTrigger.etEvent_RenderEventTrigger();
					}
				}
			}

			// Disabling comes after chaining, so the next triggers run first. It stops Update and
			// the Unity callbacks from firing again, but a direct call to
			// etEvent_RenderEventTrigger still runs.
			if (etDisableEventTriggerAfterAction == true)
			{
				this.gameObject.SetActive(false);
			}
			// Destroy is deferred to the end of the frame, so it still follows the disable above
			// when both flags are on.
			if (etDestroyEventTriggerAfterAction == true)
			{
				Destroy(this.gameObject);
			}
		}

		/// <summary>
		/// Spawns one copy per pass, then waits etEvent_catInstantiate_interval seconds. A count of
		/// 3 with an interval of 0.5 spawns copies 0, 0.5 and 1.0 seconds after the event and ends
		/// after a last wait at 1.5. The settings are reread on each pass, so changing them mid-run
		/// affects the copies still to come.
		/// </summary>
		private IEnumerator InstantiateManager(GameObject Sender = null) //METHOD - Used To Instantiate Objects Based On Execution Count And Time
		{
			int inst = 0;

			while (inst < etEventSector.etEvent_catInstantiate_countOfInstantiations)
			{
				GameObject newClone = null;

				// The sender is checked again on each pass; if it was destroyed in the meantime,
				// Unity's null comparison treats it as null and the fixed source is copied.
				if (etEventSector.etEvent_catInstantiate_TriggeredObject == true && Sender != null)
				{
					newClone = Instantiate(Sender, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
				}
				else
				{
					newClone = Instantiate(etEventSector.etEvent_catInstantiate_SourceToInstantiate, etEventSector.etEvent_catInstantiate_LocationToInstantiate.position, etEventSector.etEvent_catInstantiate_LocationToInstantiate.rotation);
				}

				newClone.name = newClone.name.Replace("(Clone)", string.Empty); //Remove (Clone) From Instantiated Name

				if (etEventSector.etEvent_catInstantiate_DestroyInInterval == true)
				{
					Destroy(newClone, etEventSector.etEvent_catInstantiate_DestroyInterval);
				}

				if (etEventSector.etEvent_catInstantiate_AdditionalForce == true)
				{
					if (newClone.GetComponent<Rigidbody>() == null)
					{
						newClone.AddComponent<Rigidbody>();
					}

					newClone.GetComponent<Rigidbody>().AddForce(etEventSector.etEvent_catInstantiate_ForceDirection.transform.forward * etEventSector.etEvent_catInstantiate_ForceValue);
				}

				inst++;

				yield return new WaitForSeconds(etEventSector.etEvent_catInstantiate_interval);
			}
		}
		/// <summary>
		/// Moves, rotates and scales the target from its starting pose to the configured end pose
		/// over etEvent_catTransform_LerpSpeed seconds, one step per frame.
		/// </summary>
		private IEnumerator TransformManager_Interpolation(GameObject Sender = null) //METHOD - Used To Transform Objects With Interpolation
		{
			if (etEventSector.etEvent_catTransform__TriggeredObject == true && Sender != null)
			{
				// This overwrites the stored target, so later events that arrive without a sender
				// also move this object.
				etEventSector.etEvent_catTransform_TargetTransform = Sender.transform; //Linear Edit Doesn't Work On Instantiated Object Conext- So Apply Change On Triggered Object At First
			}

			// The start pose is captured once, so each frame lerps from a fixed start rather than
			// from the previous frame's value, which keeps the rate constant.
			Vector3 start_POS = etEventSector.etEvent_catTransform_TargetTransform.position;
			Quaternion start_ROT = etEventSector.etEvent_catTransform_TargetTransform.rotation;
			Vector3 start_SCA = etEventSector.etEvent_catTransform_TargetTransform.localScale;

			float timeElapsed = 0;

			// Loops until position, rotation and scale each match their targets.
			while (etEventSector.etEvent_catTransform_TargetTransform.position != etEventSector.etEvent_catTransform_MoveToLocation ||
			etEventSector.etEvent_catTransform_TargetTransform.rotation != Quaternion.Euler(etEventSector.etEvent_catTransform_RotateToRotation) ||
			etEventSector.etEvent_catTransform_TargetTransform.localScale != etEventSector.etEvent_catTransform_Scale)
			{
				// The factor is elapsed time divided by LerpSpeed: with 0.25, the object is
				// halfway after 0.125 seconds. Lerp clamps the factor to 1, so once 0.25 seconds
				// have passed all three values reach their targets exactly and the loop condition
				// ends the coroutine.
				etEventSector.etEvent_catTransform_TargetTransform.position = Vector3.Lerp(start_POS, etEventSector.etEvent_catTransform_MoveToLocation, timeElapsed / etEventSector.etEvent_catTransform_LerpSpeed);
				etEventSector.etEvent_catTransform_TargetTransform.rotation = Quaternion.Lerp(start_ROT, Quaternion.Euler(etEventSector.etEvent_catTransform_RotateToRotation), timeElapsed / etEventSector.etEvent_catTransform_LerpSpeed);
				etEventSector.etEvent_catTransform_TargetTransform.localScale = Vector3.Lerp(start_SCA, etEventSector.etEvent_catTransform_Scale, timeElapsed / etEventSector.etEvent_catTransform_LerpSpeed);

				// Time is added after the update, so the first pass writes the start pose
				// unchanged.
				timeElapsed += Time.deltaTime;

				// Advances one step per rendered frame, resuming after the frame has been drawn.
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
