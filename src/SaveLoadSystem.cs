/*
 * Saves a world to a folder under Application.dataPath/Data as a semicolon-separated text file
 * plus a screenshot, reads it back into a WorldConfig, and manages the menu list of saved worlds.
 * SaveWorld hides the UI, starts the CaptureShot coroutine and writes the .god file in the same
 * call. The text is therefore complete before the screenshot is taken at the end of the frame, and
 * CaptureShot then shows the hidden UI again. LoadWorld parses the fixed line layout that
 * SaveWorld writes, creates the objects and terrain, and hands the filled WorldConfig to the
 * GameManager. GetSlots, ClearSlots and DeleteSlot rebuild the slot buttons from the folders on
 * disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadSystem : MonoBehaviour {
	public int ScenarioLevel;
	/// <summary>
	/// Field separator for the save file. Every field is followed by it, so splitting a line yields
	/// one trailing empty entry. Color and vector text use commas, so each stays within one field.
	/// The vertex parser in LoadWorld matches ';' literally, so both must change together.
	/// </summary>
	private string InternalSpace = ";";

	public  GameManager gmManager;
	/// <summary>
	/// Deactivated by SaveWorld before the screenshot and reactivated by CaptureShot when not in VR
	/// mode.
	/// </summary>
	public GameObject[] ObjectsToHide;
	[Header("Slots Systems")]
	public GameObject WorldUIItem;
	public Transform MainTransformLayout;
	public Transform MainTransformLayoutVR;

	/// <summary>
	/// Creates the Data folder under Application.dataPath if it is absent; an IOException is logged
	/// rather than thrown.
	/// </summary>
	public void CHECK_Data(){
		try {
			if(!Directory.Exists(Application.dataPath+"/Data") ){
				Directory.CreateDirectory(Application.dataPath+"/Data");
			}

			Debug.Log ("Data Checked");
		}catch (IOException ex) {
			Debug.LogError("Error during Checking.. "+ex.Message);
		}
	}


	// SAVE 

	public class WorldConfig{
		/// <summary>
		/// Carries every value stored in a .god file. Each group of fields below matches one line
		/// that SaveWorld writes and LoadWorld reads by its index.
		/// </summary>
		public string WorldName;
		public string WorldType;
		public string WorldSize;
		public Color WorldColor_Ground;
		public Color WorldColor_Sky;

		public float WaterLevel;
		public float WaterDensity;
		public Color WaterColor;
		public int WaterType;

		public float SunIntensity;
		public Color SunColor;
		public Vector3 SunRotation;
		public int WeatherType;

		public Color BackgroundColor;
		public float FogIntensity;
		public Color FogColor;

		public float CloudsIntensity;
		public float CloudsDensity;
		public float CloudsSpeed;
		public float CloudsHeight;
		public Color CloudsColor;

		public bool FluidEnabled;
		public float FluidSpeed;
		public float FluidSize;
		public Color FluidColor;
		public Vector3 FluidPosition;
		public Vector3 FluidRotation;

		/// <summary>
		/// On save, the scene objects to write; on load, the instances LoadWorld created, leaving
		/// out names for which no prefab was found.
		/// </summary>
		public GameObject[] Objects;
		public Color ObjectsStyle_A;
		public Color ObjectsStyle_B;
		/// <summary>
		/// Written together on the last line of the file, each vertex followed by the separator.
		/// </summary>
		public Vector3[] Vertices;

		/// <summary>
		/// Set only by LoadWorld, to the detached terrain child; SaveWorld does not write it.
		/// </summary>
		public GameObject TargetTerrain;
	}
	/// <summary>
	/// The WorldName argument, not config.WorldName, names both the folder Data/WorldName and the
	/// .god and _Shot.jpg files inside it.
	/// </summary>
	public void SaveWorld(string WorldName,WorldConfig config){
	
		string path = Application.dataPath + "/Data/";

			// Create directory for Save
			Directory.CreateDirectory(path+WorldName);


		string savePath = path + WorldName + "/";
		// 1 HIDE 
		foreach(var i in ObjectsToHide)
			i.SetActive (false);
		// In VR mode the VR UI is hidden as well. The capture below requests a quarter of the
		// screen size (1920x1080 gives 480x270) and runs only at the end of the frame, after this
		// method has finished writing the .god file.
		if (gmManager.VR_Mode) {
			gmManager.UI_Manager.UI_VR.SetActive (false);
		}
		// 2 PRINT
		CaptureScreen (new CaptureScreenProperties{ toPath = (savePath + WorldName + "_Shot.jpg"), width=(Screen.width/4) ,height=(Screen.height/4) });

		// FileMode.Truncate below needs an existing file, so an empty one is created first;
		// Dispose releases the handle that File.Create opens.
		if (!File.Exists (savePath + WorldName + ".god")) {
			File.Create (savePath + WorldName + ".god").Dispose ();
		} 
			// Truncate empties any earlier save of the same name before the new text is written.
			FileStream fs = new FileStream (savePath + WorldName + ".god",FileMode.Truncate);
			StreamWriter sw = new StreamWriter (fs);
			// Prepare
			sw.WriteLine (GameManager.GAME_VERSION);
			// The first two lines, version and save time, are skipped by LoadWorld, which starts
			// parsing at index 2.
			sw.WriteLine (DateTime.Now);
			// Index 2: world type, size, ground and sky colors. A Color is written as text such as
			// RGBA(1.000, 0.500, 0.000, 1.000), which Converter_Color parses back.
			sw.WriteLine (
				ConvertEntry (config.WorldType) + InternalSpace +
				ConvertEntry(config.WorldSize)+ InternalSpace +
				ConvertEntry(config.WorldColor_Ground.ToString())+ InternalSpace +
				ConvertEntry(config.WorldColor_Sky.ToString())+ InternalSpace );
			// Index 3: the order here is level, density, type, color, the same order LoadWorld
			// reads them in.
			sw.WriteLine(
				ConvertEntry(config.WaterLevel.ToString())+ InternalSpace +
				ConvertEntry(config.WaterDensity.ToString())+ InternalSpace +
				ConvertEntry(config.WaterType.ToString())+ InternalSpace +
				ConvertEntry(config.WaterColor.ToString())+ InternalSpace );
			// Index 4: vectors use the "R" round-trip format on each component so the values
			// survive the text form.
			sw.WriteLine(
				ConvertEntry(config.SunIntensity.ToString()) + InternalSpace +
				ConvertEntry(config.SunColor.ToString())+ InternalSpace +
				ConvertEntry(config.SunRotation.ToString("R"))+ InternalSpace +
				ConvertEntry(config.WeatherType.ToString())+ InternalSpace );
		
			// Index 5 holds eight fields, background, fog and cloud settings, read back by
			// position.
			sw.WriteLine(
				ConvertEntry(config.BackgroundColor.ToString())+ InternalSpace +
				ConvertEntry(config.FogIntensity.ToString())+ InternalSpace +
				ConvertEntry(config.FogColor.ToString())+ InternalSpace +
				ConvertEntry(config.CloudsIntensity.ToString())+ InternalSpace +
				ConvertEntry(config.CloudsDensity.ToString())+ InternalSpace +
				ConvertEntry(config.CloudsSpeed.ToString())+ InternalSpace +
				ConvertEntry(config.CloudsHeight.ToString())+ InternalSpace +
				ConvertEntry(config.CloudsColor.ToString())+ InternalSpace );

			// Index 6: fluid settings; the bool is written as True or False, which bool.Parse
			// accepts.
			sw.WriteLine (
				ConvertEntry(config.FluidEnabled.ToString())+ InternalSpace +
				ConvertEntry(config.FluidSpeed.ToString())+ InternalSpace +
				ConvertEntry(config.FluidSize.ToString())+ InternalSpace +
				ConvertEntry(config.FluidColor.ToString())+ InternalSpace +
				ConvertEntry(config.FluidPosition.ToString("R"))+ InternalSpace +
				ConvertEntry(config.FluidRotation.ToString("R"))+ InternalSpace);

		// From index 7 there is one line per object, or a single NULL line when the array is
		// empty; either is followed by a dashed separator line.
		if (config.Objects.Length > 0) {
			foreach (var item in config.Objects) {
				// Objects tagged Mess store only the tag and position; LoadWorld rebuilds them
				// from gmManager.Mess.
				if (item.tag == "Mess") {
					sw.WriteLine (ConvertEntry(item.tag)  	    + InternalSpace +
						ConvertEntry (item.transform.position.ToString ("R")));
				} else {
					// Other objects store name, category index, position, Euler rotation and
					// scale. The name and category let LoadWorld find the prefab again.
					GenericObject genericObject = item.GetComponent<GenericObject> ();
					sw.WriteLine (
						ConvertEntry(genericObject.gg_Name)  	    + InternalSpace +
                        ConvertEntry(genericObject.gg_CategoryInt.ToString()) + InternalSpace +
                        ConvertEntry (item.transform.position.ToString ("R"))+ InternalSpace +
						ConvertEntry (item.transform.rotation.eulerAngles.ToString ("R"))+ InternalSpace +
						ConvertEntry (item.transform.localScale .ToString ("R"))+ InternalSpace  );
				}
			}	
		} else {
			sw.WriteLine (ConvertEntry("NULL"));
		}

			// LoadWorld finds the end of the object list by this run of dashes.
			sw.WriteLine ("-------------------------------------------------------------");
			// Style colors go on the line right after the separator, where LoadWorld reads them.
			sw.WriteLine (ConvertEntry(config.ObjectsStyle_A.ToString())+ InternalSpace +
						ConvertEntry(config.ObjectsStyle_B.ToString())+ InternalSpace);

			// Write, not WriteLine, keeps all vertices on one line, each ending in the separator,
			// e.g. (0, 1, 0);(2, 1, 0);
			foreach(var item in config.Vertices)
				sw.Write (  ConvertEntry(item.ToString("R"))+ InternalSpace);
			
			sw.Close (); fs.Close ();
			Debug.Log ("Successfully Saved ["+WorldName+".god]");
	}
	/// <summary>
	/// Returns the entry unchanged; every saved field passes through it.
	/// </summary>
	private string ConvertEntry(string entry){
		return entry;
	}

	/// <summary>
	/// Starts CaptureShot by name, so the capture runs as a coroutine on this MonoBehaviour.
	/// </summary>
	public void CaptureScreen(CaptureScreenProperties csp){
		StartCoroutine ("CaptureShot",csp);
	}
	/// <summary>
	/// Target path and output size; width and height default to 1024 by 768 when not set.
	/// </summary>
	public class CaptureScreenProperties{
		public string toPath;
		public int width=1024;
		public int height=768;
	}
	/// <summary>
	/// Takes the screenshot at the end of the frame, scales it to the requested size, writes it as
	/// JPG and then shows the UI that SaveWorld hid.
	/// </summary>
	private IEnumerator CaptureShot(CaptureScreenProperties cps) {
		// For Some reason Screenshot failed Called Even on Waitforendofframe
		// So Resolve it Cause make it Shine 
		if (cps.width < 50 || cps.height < 50) {
			cps.width = 512;
			cps.height = 384;
		}
		Texture2D ScreenShot = new Texture2D (cps.width, cps.height);

		// Waiting for the end of frame makes ReadPixels copy a finished frame that was rendered
		// without the hidden objects.
		yield return new WaitForEndOfFrame();

		// The whole screen is read at full size and then scaled down by ResizeMethod.
		ScreenShot = new Texture2D(Screen.width,Screen.height, TextureFormat.RGB24, true);
		ScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		ScreenShot = ResizeMethod (ScreenShot, cps.width, cps.height);
		ScreenShot.Apply ();


		// Write To File.
		if (File.Exists (cps.toPath)) {
			File.Delete (cps.toPath);
			yield return new WaitForSeconds (0.2f);
			File.Create  (cps.toPath).Dispose();
			File.WriteAllBytes (cps.toPath, ScreenShot.EncodeToJPG());

			// When not in VR mode the hidden objects come back; in VR mode only the VR UI is
			// reactivated.
			if (!gmManager.VR_Mode) {
				foreach (var i in ObjectsToHide)
					i.SetActive (true);
			} else {
				gmManager.UI_Manager.UI_VR.SetActive (true);
			}

			yield return 0;
		}else{
			File.Create  (cps.toPath).Dispose();
			File.WriteAllBytes (cps.toPath, ScreenShot.EncodeToJPG());

			//Show
			if(!gmManager.VR_Mode){
				foreach(var i in ObjectsToHide)
					i.SetActive (true);
			} else{
				gmManager.UI_Manager.UI_VR.SetActive (true);
			}
			yield return 0;
		}	
	}
	/// <summary>
	/// Scales by sampling the source bilinearly at normalized coordinates. incX reduces to 1/width
	/// and incY to 1/height, so pixel i, at column i % width and row i / width, samples
	/// (column/width, row/height). With width 480, i = 500 is column 20, row 1, sampled at u =
	/// 20/480.
	/// </summary>
	private Texture2D ResizeMethod(Texture2D source, int width,int height){
		Texture2D resized = new Texture2D (width, height, source.format, true);

		// Mip level 0 of the new texture gives an array of width*height pixels to fill.
		Color[] p = resized.GetPixels (0);

		float incX = (1.0f / source.width) * ((float)source.width / width);
		float incY = (1.0f / source.height) * ((float)source.height / height);

		for (int i = 0; i < p.Length; i++) {
			p [i] = source.GetPixelBilinear (incX * ((float)i % width), incY * (Mathf.Floor (i / width)));
		}

		resized.SetPixels (p, 0);
		resized.Apply ();

		return resized;
	}

	/// <summary>
	/// Makes sure the Data folder exists, then reports whether a folder for the world is present;
	/// the .god file itself is not checked.
	/// </summary>
	public bool CheckWorld(string WorldName){
		CHECK_Data ();
		string path = Application.dataPath + "/Data/";
		return Directory.Exists (path + WorldName);
	}

	// Load
	public void LoadWorld(string WorldName,bool FullPath = false){
		// With FullPath false, WorldName is a world name and the path becomes Data/Name/Name.god.
		// With FullPath true, WorldName is the file path itself and is also used as the displayed
		// name.
		string loadPath = string.Empty;

		if (!FullPath) {
			loadPath = Application.dataPath + "/Data/" + WorldName + "/" + WorldName + ".god";
		} else {
			loadPath = WorldName;
		}

		// :: World Config 
		WorldConfig config = new WorldConfig ();
		if(FullPath)
			config.WorldName = loadPath;
		else
			config.WorldName = Path.GetFileNameWithoutExtension (loadPath);
		
		// Tracks progress past the object list: 1 means the style-color line is the next to read,
		// 2 means the vertices line is.
		int doOnlyOnce = 0;

		// Starts at index 2, skipping the version and date lines. Indexes 2 to 6 each hold a fixed
		// group of fields split by the separator, in the order SaveWorld writes them.
		for (int line = 2; line < File.ReadAllLines (loadPath).Length; line++) {
			string lineData = File.ReadAllLines (loadPath) [line];

			if (line == 2) {
				// WorldTerrain && Colors
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());
				config.WorldType = Entries [0];
				config.WorldSize = Entries [1];
				config.WorldColor_Ground = Converter_Color (Entries [2]);
				config.WorldColor_Sky = Converter_Color (Entries [3]);
			} else if (line == 3) {
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());
				config.WaterLevel = float.Parse (Entries [0]);
				config.WaterDensity = float.Parse (Entries [1]);
				config.WaterType = int.Parse (Entries [2]);
				config.WaterColor = Converter_Color (Entries [3]);
			} else if (line == 4) {
				// Lighting
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());
				config.SunIntensity = float.Parse (Entries [0]);
				config.SunColor = Converter_Color (Entries [1]);
				config.SunRotation = Converter_Vector3 (Entries [2]);
				config.WeatherType = int.Parse (Entries [3]);
			} else if (line == 5) {
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());
				config.BackgroundColor = Converter_Color (Entries [0]);
				config.FogIntensity = float.Parse (Entries [1]);
				config.FogColor = Converter_Color (Entries [2]);

				config.CloudsIntensity = float.Parse (Entries [3]);
				config.CloudsDensity = float.Parse (Entries [4]);
				config.CloudsSpeed = float.Parse (Entries [5]);
				config.CloudsHeight = float.Parse (Entries [6]);
				config.CloudsColor = Converter_Color (Entries [7]);
			} else if (line == 6) {
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());

				config.FluidEnabled = bool.Parse (Entries [0]);
				config.FluidSpeed = float.Parse (Entries [1]);
				config.FluidSize = float.Parse (Entries [2]);
				config.FluidColor = Converter_Color (Entries [3]);
				config.FluidPosition = Converter_Vector3 (Entries [4]);
				config.FluidRotation = Converter_Vector3 (Entries [5]);
			} else if (line == 7) {
				// For an empty object list, line is moved onto the dashed line. The loop's own
				// increment then lands on the style line, which the doOnlyOnce == 1 branch reads
				// on the next pass.
				if (lineData == "NULL") {
					line++; doOnlyOnce++;
					continue;
				}

				List<GameObject> objectList = new List<GameObject> ();

				// Objects List
				for (int i = line; i < File.ReadAllLines (loadPath).Length; i++) {
					string objData = File.ReadAllLines (loadPath) [i];

					// On the separator, line and lineData move to the style line, so the
					// doOnlyOnce == 1 branch below reads it in this same pass; the loop's
					// increment then brings the vertices line.
					if (objData.Contains ("-------------------------------")) {
						line = i + 1; doOnlyOnce++;
						lineData = File.ReadAllLines (loadPath) [line];
						break;
					}
					// Info R
					string[] Entries = objData.Split (InternalSpace.ToCharArray ());

					// Mess
					if (Entries [0] == "Mess") {
						// Call them from Main
						GameObject mess = Instantiate (gmManager.Mess);
						mess.transform.position = Converter_Vector3 (Entries [1]);

						objectList.Add (mess);
					} else {
						// The category index selects an entry of gmManager.ObjectCategories, whose
						// Modules are searched by gg_Name for the prefab to clone.
						int category = int.Parse (Entries [1]);
						GameObject found = null;
						 
						foreach (var item in gmManager.ObjectCategories [category].Modules) {
							if (item.GetComponent<GenericObject> ().gg_Name == Entries [0]) {
								// Found It
								found = item;
								break;
							}
						}

						// An unmatched name is logged and the object is left out of the list.
						if (found == null) {
							Debug.Log ("Null = " + Entries [0]);
						} else {
							GameObject objectInstance = Instantiate (found,null);
							objectInstance.transform.position = Converter_Vector3 (Entries [2]);
							// Rotation was stored as Euler angles, so it is turned back into a
							// quaternion.
							objectInstance.transform.rotation = Quaternion.Euler(Converter_Vector3 (Entries [3]));
							objectInstance.transform.localScale = Converter_Vector3 (Entries [4]);

							// Add
							objectInstance.GetComponent<GenericObject> ().gg_StartingScale = objectInstance.transform.localScale;
							objectList.Add (objectInstance);
						}
					}
				}
				config.Objects = objectList.ToArray ();
			}
			// Runs on the pass that reached the style line, whichever of the two routes above got
			// there.
			if (doOnlyOnce == 1) {
				string[] Entries = lineData.Split (InternalSpace.ToCharArray ());
				config.ObjectsStyle_A = Converter_Color (Entries [0]);
				config.ObjectsStyle_B = Converter_Color (Entries [1]);
				doOnlyOnce++;
			} else if (doOnlyOnce == 2) {
				// Vertices do last
				List<Vector3> Vertices = new List<Vector3>();
				// The vertices line is scanned character by character, and each ';' closes one
				// vertex string, so the ';' SaveWorld writes after the last vertex is what adds
				// that vertex. E.g. "(0, 1, 0);(2, 1, 0);" yields two vertices.
				string buffer = string.Empty;

				for (int t = 0; t < lineData.Length; t++) {
					string letter = lineData.Substring (t, 1);
					if (letter == ";") {
						Vector3 vert = Converter_Vector3 (buffer);
						Vertices.Add (vert);
						buffer = string.Empty;
					} else {
						buffer += letter;
					}
				}
				config.Vertices = Vertices.ToArray ();
			}
		}
		// Terrain
		GameObject terrainMesh = null;
		// Turns the stored type and size text into an index. The index picks the ground prefab
		// from Grounds_SPACIAL when the type is "Spatial", otherwise from Grounds_PLANAR, and is
		// stored as SelectedTypeIndex.
		int size = gmManager.MENU_GetWorldSize (config.WorldType, config.WorldSize);

		gmManager.SelectedTypeIndex = size;

		if (config.WorldType == "Spatial") {
			terrainMesh = Instantiate (gmManager.Grounds_SPACIAL [size], Vector3.zero, Quaternion.identity);
		} else {
			terrainMesh = Instantiate (gmManager.Grounds_PLANAR [size], Vector3.zero, Quaternion.identity);
		}

		// Only the prefab's first child is kept. It is detached before the wrapper is destroyed,
		// so it survives, and it becomes the target terrain.
		var terr  = terrainMesh.transform.GetChild (0).gameObject;
		terr.transform.parent = null;
		Destroy (terrainMesh);
		terrainMesh = terr;


		config.TargetTerrain = terrainMesh;

		if (gmManager.VR_Mode)
			gmManager.UI_Manager.WorldName_VR.text = config.WorldName;
		else
			gmManager.UI_Manager.WorldName.text = config.WorldName;
		
		// All parsed settings, objects and terrain are passed on in one WorldConfig.
		gmManager.LOAD_World (config);
	}
	/// <summary>
	/// Plays menu sound 0 and hands the world name to the GameManager's delayed load.
	/// </summary>
	public void LoadWorldDelay(string WorldName){
		gmManager.MENU_BUTTON_PLAYSOUND (0);
		gmManager.LOAD_WorldDelay (WorldName, false);
	}

	/// <summary>
	/// Parses Color text by removing RGBA and the parentheses and splitting on commas; e.g.
	/// RGBA(1.000, 0.500, 0.000, 1.000) gives 1, 0.5, 0, 1.
	/// </summary>
	private Color Converter_Color(string entry){
		entry = entry.Replace ("RGBA",string.Empty);
		entry = entry.Replace ("(",string.Empty);
		entry = entry.Replace (")",string.Empty);
		entry += ",";

		return new Color (float.Parse(entry.Split (',')[0]),
				float.Parse(entry.Split (',')[1]),
				float.Parse(entry.Split (',')[2]),
				float.Parse(entry.Split (',')[3])

		); 
	}
	/// <summary>
	/// Parses vector text such as (1.5, 0, -2) into its three components. Text that does not split
	/// into exactly three parts returns Vector3.one; a part that fails to parse is logged and
	/// becomes 0.
	/// </summary>
	private Vector3 Converter_Vector3(string entry){
		entry = entry.Replace ("(",string.Empty);
		entry = entry.Replace (")",string.Empty);


		

		string[] strings = entry.Split(',');
		if (strings.Length != 3)
		{
			return Vector3.one;
		}

		float x;
		if(!float.TryParse(strings[0], out x))
			Debug.Log("Wrong '"+strings[0]+"'");
		float y;
		if(!float.TryParse(strings[1], out y))
			Debug.Log("Wrong '"+strings[1]+"'");
		float z;
		if(!float.TryParse(strings[2], out z))
			Debug.Log("Wrong '"+strings[2]+"'");

		return new Vector3(x, y, z);
	}
		
	// Scenario
	public void Load_Scenario(){
				// The scenario world uses the reserved name %Scenario%, which GetSlots leaves out
				// of the slot list. The level comes from PlayerPrefs and is 0 if it was never
				// stored.
				if (CheckWorld ("%Scenario%")) {
			LoadWorldDelay ("%Scenario%");
					ScenarioLevel = PlayerPrefs.GetInt ("ScenarioLevel");
				} else {
					gmManager.DebugAlt (LanguageManager.Warning_NoScenarioWorld);
				}
	}

	// Slots MENU
	public void GetSlots(){
		// Rebuilds the list from the folders on disk each time, so old entries are removed first.
		ClearSlots ();

		string path = Application.dataPath + "/Data/";

		// DIRECTORIES
		foreach (var loadablePath in Directory.GetDirectories(path)) {
			string WorldName = Path.GetFileName (loadablePath);

			// Folders whose name contains %, such as the scenario world, get no slot.
			if (WorldName.Contains ("%")) {
				// User  (should not be Loaded or Set up in Levels
				continue;
			}

			// VR and desktop use separate layout parents; ClearSlots makes the same choice.
			Transform setParent = null;
			if (gmManager.VR_Mode)
				setParent = MainTransformLayoutVR;
			else
				setParent = MainTransformLayout;

			GameObject newItem = Instantiate (WorldUIItem, setParent.transform);

			newItem.transform.Find ("Name").GetComponent<Text> ().text = WorldName;
			newItem.name = WorldName;

			// LoadImage replaces the 1024x768 size with the JPG's own size, and the sprite covers
			// the full texture.
			Texture2D tex = new Texture2D (1024, 768);
			tex.LoadImage (File.ReadAllBytes (loadablePath + "/" + WorldName + "_Shot.jpg"));
			Sprite 	 spri = Sprite.Create (tex, new Rect (Vector2.zero, new Vector2 (tex.width, tex.height)), Vector2.zero);

			newItem.transform.Find ("Load").GetComponent<Image> ().sprite = spri;

			// Buttons
			newItem.transform.Find ("Load").GetComponent<Button> ().onClick.AddListener (delegate {
				// The slot's GameObject name is the world folder name, so it identifies the world
				// to load. The menu is then hidden: the whole root in VR mode, only its MENU child
				// otherwise.
				LoadWorldDelay (newItem.name);
				if(gmManager.VR_Mode)
					newItem.transform.root.gameObject.SetActive (false);
				else
					newItem.transform.root.Find ("MENU").gameObject.SetActive (false);
			});

			newItem.transform.Find ("Delete").GetComponent<Button> ().onClick.AddListener (delegate { 
				// Deletes the folder named by the slot and rebuilds the list.
				DeleteSlot (newItem);	
			});
		}
	}

	public void ClearSlots(){
		Transform setParent = null;
		if (gmManager.VR_Mode)
			setParent = MainTransformLayoutVR;
		else
			setParent = MainTransformLayout;

		// Destroy takes effect only at the end of the frame, so childCount and the indexes stay
		// stable while this loop runs.
		for (int i = 0; i < setParent.transform.childCount; i++) {
			Destroy (setParent.GetChild (i).gameObject);
		}
	}

	/// <summary>
	/// Deletes the world folder with all its files, then rebuilds the slot list and plays sound 3;
	/// only an IOException is caught and logged.
	/// </summary>
	public void DeleteSlot(GameObject item){
		try{
			Directory.Delete (Application.dataPath + "/Data/" + item.name, true);
			ClearSlots ();
			Debug.Log ("Successfully deleted " + item.name);
			GetSlots ();
			gmManager.MENU_BUTTON_PLAYSOUND (3);
		}catch(IOException ex){
			Debug.LogError ("Cant delete " + ex.Message);
		}
	}
	/// <summary>
	/// Deletes a world folder by name if it exists, without touching the slot list.
	/// </summary>
	public void DeleteSlot(string Name){
		try{
			if (Directory.Exists (Application.dataPath + "/Data/" + Name)) {
				Directory.Delete (Application.dataPath + "/Data/" + Name, true);
				Debug.Log ("Successfully deleted " + Name);
			}
		}catch(IOException ex){
			Debug.LogError ("Cant delete " + ex.Message);
		}
	}
}
