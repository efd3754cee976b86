using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class HomeScene : MonoBehaviour {
    /// <summary>
    /// UserTruck rows with this truckId are the working copy edited in the garage, and rows with
    /// truckId 1 are the saved truck. Start copies 1 into the working copy, a Drop copies the
    /// working copy back into 1 and saves, and an EndDrag rebuilds the working copy from 1.
    /// </summary>
    public const int TRUCK_TMP_ID = 999;

    public static HomeScene instance;
    public Transform drawerBtn; //the button to open the drawer
    public TextMesh colliderName;

    GameObject particle;
    [HideInInspector] public List<string> listBgmSounds;    //sounds controlled by bgm switch
    [HideInInspector] public List<string> listSfxSounds;    //sounds controlled by sfx switch


    #region introduction to chosen battle map
    public Text mapName;
    public Text mapStage;
    #endregion


    #region customization functions
    public FBScrollView3D itemList;     //the list of the customizable items
    GameObject prevFilterObject;        //current filter object (item category)

    public Truck truck;    //the car to be customized
    Rigidbody truckBody;    //body part of the car

    public GameObject uiCustomizeMisc;    //these are all the UI that would show after you open the customize drawer
    public Animator drawerAnimator;
    GameObject btnBack;         //the buttons to leave and to reset the items
    GameObject btnRest;     
    public GameObject speaker;
    GameObject bgmBtn;
    GameObject sfxBtn;

    //stage
    public List<GameObject> listMap;
    public GameObject battleMap;

    public GameObject ui_Start;
    GameObject fight;
    GameObject nope;

    List<GameObject> btnListUiStart;
    #endregion
    #region choose battle map

    //input
    bool isHover;

    //contents
    int currentMap;

    [HideInInspector]
    public int chosenMap;

    #region level map
    GameObject battle_map_button;
    GameObject smallStars;

    Dictionary<int, GameObject> levelMap;

    //input
    Vector2  touchDownPos;

    /// <summary>
    /// This is the trackpad travel along x that counts as a page swipe.
    /// </summary>
    float swipeAmpToChangePage = 0.35f;
    #endregion
    #endregion
    #region car info
    public GameObject uiCarInfo;        //the UI menu that shows the car's values

    GameObject uiItemInfo;

    Text sword_info;
    Text heart_info;
    Text bolt_info;

    int initFontsize;
    #endregion


    DrawerState drawerState = DrawerState.CLOSED;       //the drawer's states

    
    void Awake()
	{
		instance = this;
    }

	// Use this for initialization
	void Start () {
        // initSounds looks up bgmBtn and sfxBtn, which checkBehaviourSpeaker needs, so it has to
        // run first.
        initSounds();

        checkBehaviourSpeaker();

        FBUIManager.instance.initSceneInteractiveObjects(gameObject.scene, null);
        FBFade.instance.fadeIn(Config.instance.fadeDuration);

        //create an item list for the car to be customized
        CopyTruckDataToTmp(1,TRUCK_TMP_ID);
        // initTruck reads the working copy, so the copy above must run before it.
        initTruck();

        // Removing the handler before adding it keeps it subscribed only once.
        itemList.onItemEvent -= onItemEvent;
        itemList.onItemEvent += onItemEvent;

        initDrawerAnimation();

        startChooseBattleMap();

        startCarInfo();
    }
	
	// Update is called once per frame
	void Update () {

        //body's veolocity must be 0
        if (truckBody)
        {
            // The body's velocity is zeroed every frame so physics never moves the displayed
            // truck.
            truckBody.velocity = Vector3.zero;
        }
        //display the name of the collider the pointer is pointing to
        if (colliderName.gameObject.activeInHierarchy)
        {
            GvrBasePointer basepointer = GvrPointerManager.Pointer;
            RaycastResult r = basepointer.CurrentRaycastResult;
            colliderName.text = r.gameObject ? r.gameObject.name : "no collider";
        }

        UpdateChooseBattleMap();

        //car
        displayCarInfo();

        //speaker
        if (!Config.instance.isPlayingBgm)
        {
            FBSoundManagerWwise.instance.stopEvent("Radio", speaker);
        }

        // The event is restarted only when it is not already active on the speaker, so it is not
        // retriggered every frame.
        if (Config.instance.isPlayingBgm && !FBSoundManagerWwise.instance.isObjectActive(speaker))
        {
            FBSoundManagerWwise.instance.playEvent("Radio", speaker);
        }
    }


    #region customization

    //when the drawerBtn is touched,this function would be called
    public void global_openDrawer()
    {
        if (drawerState == DrawerState.CLOSED)
        {
            drawerBtn.gameObject.SetActive(false);
            StartCoroutine(openDrawer());
        }
    }

    //when the close btn is touched,this function would be called
    public void global_closeDrawer()
    {
        if (drawerState == DrawerState.OPENNED)
        {
            drawerBtn.gameObject.SetActive(true);
            StartCoroutine(closeDrawer());
        }
    }

    //n---------------customization functions-------------
    //when the filter item (the name of item => body wheel weapon...) is touched,this function would be called
    //the filter is used for filting the items with 4 categories => body... wheel... etc
    //a item name maybe "weapon_01_lv1_sword","body_04_lv3_tiger"...,but you can filter by "weapon" "body"...underline 
    //"UI_customize_icon_body"... to classifty the items
    public void onFilterItemTouched(string name)
    {
        GameObject go = GameObject.Find(name);
        // Touching the current category again does nothing, so its click animation does not
        // restart and the list is not refilled.
        if (go == prevFilterObject)//if you you click the same item,return
        {
            return;
        }

        //if there is a previous item, then have its animation return to normal
        if (prevFilterObject)
        {
            Animator prevAnim = prevFilterObject.GetComponent<Animator>();
            // The click animation plays on layer 0 and the rotation on layer 1, so both layers are
            // returned to idle.
            prevAnim.Play("anim_" + prevFilterObject.name + "_idle", 0);
            prevAnim.Play("anim_" + prevFilterObject.name + "_idle", 1);
        }

        //click another item
        Animator anim = go.GetComponent<Animator>();
        anim.Play("anim_" + name + "_click", 0);
        anim.Play("anim_" + name + "_rotation", 1);

        prevFilterObject = go;
        fillItems(name);
        if (Config.instance.isPlayingSfx)
        {
            FBSoundManagerWwise.instance.playEvent(name, go);
        }

    }

	//this is during the customization in garage.
	//fill the items of current file data. only the items with a name containing the filter words will be shown
	//i.e. if filter=="car", only the items with "car" in its name will be shown
    //e.g. itemid "weapon_02_lv4_pellet_machinegun" only if it is unlocked in the file it can be shown
    void fillItems(string filter=null)
    {
        FBClassData uc = FBGameData.instance.getClassData("UserItem");
        // With no unlocked items the method returns before refilling, so the list keeps whatever
        // it showed before.
        if (uc.objects.Count <= 0)
        {
            return;
        }

        //the keywords of the item categories permitted by the filter
        List<string> include=new List<string>();
        // A null filter lists all four categories. An unrecognised filter name adds no keyword, so
        // the list is filled empty.
        if(filter==null || filter=="UI_customize_icon_body")
        {
            include.Add("body");
        }

        if(filter==null || filter=="UI_customize_icon_wheels")
        {
            include.Add("wheel");
        }

        if(filter==null || filter=="UI_customize_icon_weapon")
        {
            include.Add("weapon");
        }

        if(filter==null || filter=="UI_customize_icon_tool_box")
        {
            include.Add("gadget");
        }

        //get all items
        FBClassData c = FBGameData.instance.getClassData("Item");
        List<FBClassObject> toFill = new List<FBClassObject>(c.objects.Count);

        //get the unlocked items by using keyword from filter
        //user file has the unlocked item if it holds the item's itemId
        foreach (var pair in c.objects)
        {
            if (uc.getObject("itemId", pair.Value.getFieldValue("itemId")) == null)
            {
                continue;
            }


            string itemId = pair.Value.getFieldValue("itemId").stringValue;
            for (int i = 0; i < include.Count; ++i)
            {
                // The keyword may appear anywhere in the itemId. Ids containing "bullet" are never
                // listed, even when a category keyword matches.
                if (itemId.IndexOf(include[i]) >= 0 && itemId.IndexOf("bullet") < 0)
                {

                    FBClassObject itemObject = c.getObject("itemId", new FBValue(itemId));
                    toFill.Add(itemObject);

                    break; //an itemId is shown only once, even if more than one keyword matches it    
                }
            }
        }

        itemList.fillDataList(toFill); //fill in the items (including the corresponding UI) into the item list

        //fill dragTag from the markers in the ItemPos like "front/rear/left/right..." to the UI corresponding to its object
        FBUIEx[] uis = itemList.GetComponentsInChildren<FBUIEx>(true);
        FBClassData itemPosData = FBGameData.instance.getClassData("ItemPos");
        FBClassData markerData = FBGameData.instance.getClassData("BodyMarker");
        for (int i = 0; i < uis.Length; ++i)
        {
            FBUIEx ui = uis[i];
            if (ui.fieldName == "model")
            {
                // Each ItemPos row links this item to one marker, so dragTag gets one marker name
                // per row. An item with no rows gets an empty array.
                List<FBClassObject> objs = itemPosData.getObjects("item", new FBValue((FBDataType)c.classDef.id, ui.data.id));
                ui.dragTag = new string[objs.Count];
                for (int k = 0; k < objs.Count; ++k)
                {
                    FBClassObject marker = markerData.getObject(objs[k].getFieldValue("marker").intValue);
                    ui.dragTag[k] = marker.getFieldValue("name").stringValue;
                }
            }
        }

        updateItemsVisibility(false);
    }


    //init the truck in the garage scene from the temporary truck data
    void initTruck()
    {
        // Only the working-copy rows are read, so CopyTruckDataToTmp must have filled them first.
        TruckData truckData = new TruckData("Truck 1", FBGameData.instance.getClassData("UserTruck").getObjects("truckId",new FBValue(TRUCK_TMP_ID)));

        truck.data = truckData;
        truck.state = Truck.State.CUSTOMIZE;
        truck.init();

        updateTruckDroppables(null);
        // The first truck item must carry the body's Rigidbody, and the truck must have at least
        // one item after init.
        truckBody = truck.items[0].GetComponentInChildren<Rigidbody>();
    }

    //called when an UI element is touched,the UI element is:key item,dragging item,dropping item,mouseUp
    void onItemEvent(EventTriggerType type, FBUIEx obj, params object[] param)
    {
        if (type == EventTriggerType.BeginDrag)
        {
            if (Config.instance.isPlayingSfx)
            {
                FBSoundManagerWwise.instance.playEvent("Customization_Drag_Obj", obj.gameObject);
            }
            // This runs before and after the attach because AttachObjectToTruck rebuilds the
            // truck, and initTruck hides every marker through updateTruckDroppables(null). The
            // second call shows the markers again on the rebuilt truck.
            updateTruckDroppables(obj);//highlight the markers the item can go on
            AttachObjectToTruck(obj);
            updateTruckDroppables(obj);
            HighlightTruckItem(obj, true);
        }
		else if (type == EventTriggerType.Drop)
		{
			if (Config.instance.isPlayingSfx)
			{
				FBSoundManagerWwise.instance.playEvent("Customization_Drop_Obj", obj.gameObject);
			}
            // A particle that is already showing is reused. Its pending removal is cancelled and
            // its animation restarts from time 0, so the 5-second removal counts from the latest
            // drop.
            if (!particle)
            {
                particle = FBPoolManager.instance.getPoolObject("effect_object_tools"); 
            }
            else
            {
                CancelInvoke("removeToolParticle");
                Animator pAnim = particle.GetComponent<Animator>();
                pAnim.Play("anim_object_tools", -1, 0);
            }
            particle.SetActive(true);
            particle.transform.position = truck.transform.position;
            Invoke("removeToolParticle", 5);

            // A Drop commits the working copy to truck 1 before the database is saved, so only
            // dropped changes are written.
            CopyTruckDataToTmp(TRUCK_TMP_ID,1);
            FBGameData.instance.saveGameDatabase(true);//save to the game database
			updateItemsVisibility(true);     //hide the attached items
            HighlightTruckItem(obj, false);   //remove the highlight
        }
        else if (type == EventTriggerType.Scroll) //roll to switch the page ,from item list to tools...
        {
            // param[0] must be an int. A positive value plays the left-swipe animation; zero or
            // negative plays the right-swipe one.
            int dir = (int)param[0];
            drawerAnimator.Play(dir > 0 ? "anim_UI_customize_drawer_open_Lswipe" : "anim_UI_customize_drawer_open_Rswipe");
        }
        else if (type == EventTriggerType.EndDrag)  //end to drag one of the components that car ownned
        {
            if (Config.instance.isPlayingSfx)
            {
                FBSoundManagerWwise.instance.playEvent("Customization_Release_Obj", obj.gameObject);
            }
            FBClassData userTruckClassData = FBGameData.instance.getClassData("UserTruck");
            // This discards the working copy and rebuilds it from truck 1. If a Drop has already
            // copied the working copy into truck 1, the rebuild keeps the dropped item; otherwise
            // the drag is undone.
            List<FBClassObject> subList = userTruckClassData.getObjects("truckId", new FBValue(TRUCK_TMP_ID));
            foreach (FBClassObject userTruckElement in subList)
            {
                userTruckClassData.removeObject(userTruckElement.id);
            }
            
            CopyTruckDataToTmp(1,TRUCK_TMP_ID);
            
            refreshTruck();
            HighlightTruckItem(obj, false);   //remove the highlight
        }
        else if (type == EventTriggerType.PointerEnter)
        {
            // While the click button is held, as during a drag, hovering does not open the info
            // panel.
            if (GvrController.ClickButtonDown || GvrController.ClickButton)
                return;

            //create an object for showing details, and place it right after the mouth
            if (!uiItemInfo)
            {
                uiItemInfo = FBPoolManager.instance.getPoolObject("ui_item_info");
            }
            else
            {
                // Any open panel goes back to the pool before a new one is taken, so at most one
                // info panel exists.
                FBPoolManager.instance.returnObjectToPool(uiItemInfo);
                uiItemInfo = FBPoolManager.instance.getPoolObject("ui_item_info");
            }

            // The panel is placed 1.5 below the item and 1.2 further along z.
            Vector3 v = new Vector3(obj.transform.position.x, obj.transform.position.y - 1.5f, obj.transform.position.z + 1.2f);
            
            uiItemInfo.transform.position = v;
            uiItemInfo.transform.rotation = obj.transform.rotation;
            uiItemInfo.SetActive(true);

            //with the same animation
            Animator uiAnim = uiItemInfo.GetComponent<Animator>();
            uiAnim.Play("ui_info_open");

            //Turn UI into corresponding content
            getInfoItem(obj);
        }
        else if (type != EventTriggerType.PointerEnter && uiItemInfo)
        {
            //if it isn't pointer enter,insteadly ponter exit,you should exit the uiItemInfo else not
            Animator uiAnim = uiItemInfo.GetComponent<Animator>();
            // This branch is reached by event types not handled above, such as PointerExit, and
            // only when a panel is open.
            uiAnim.Play("ui_info_exit");

            FBPoolManager.instance.returnObjectToPool(uiItemInfo);
            uiItemInfo = null;
        }
    }

    void removeToolParticle()
    {
        if (particle)
        {
            FBPoolManager.instance.returnObjectToPool(particle);
            particle = null;
        }
    }
	
    //update the effects of dropping tags
    //when you click on the dragging item,it would be called to check whether the collider can be dropped on
    void updateTruckDroppables(FBUIEx dragObject)
    {
        //go through all the models of the object and draw the corresponding collider (active) if the item can go on it
        FBUIEx[] uiElements = truck.GetComponentsInChildren<FBUIEx>(true);
        for (int i = 0; i < uiElements.Length; ++i)
        {
            //canDrop are dropped in virtue of children (the Rigidbody must be triggering)
            if (uiElements[i].canDrop)
            {
                // A marker is shown only while an item is dragged, the item can drop on it, and
                // truck.power is not negative. Passing null hides every marker.
                uiElements[i].gameObject.SetActive(dragObject== null? false: dragObject.canDropOn(uiElements[i]) && truck.power >= 0);//the highlight
            }
        }
    }

	//paramerers:the visibility of the items
	//show the items that is available for attaching
	void updateItemsVisibility(bool anim = false)
	{
	    FBUIEx[] uiList = itemList.GetComponentsInChildren<FBUIEx>(true);
	    List<FBClassObject> userTruckItem = FBGameData.instance.getClassData("UserTruck").getObjects("truckId", new FBValue(1));
        //the items have already attached cannot be review in itemList
        for (int i = itemList.filledDataList.Count * itemList.transform.GetChild(0).transform.childCount, j = 0; j < i; ++j)
        {
            // Only the first filledDataList.Count × (children of itemList's first child)
            // components are checked. For example, 4 filled items with 3 children each gives the
            // first 12.
            FBUIEx ui = uiList[j];
            if (ui.fieldName == "model")
            {
                bool visibility = true;
                foreach(FBClassObject t in userTruckItem)
                {
                    if (t.getFieldValue("item").intValue == ui.data.id)
                    {
                        visibility = false;
                        break;
                    }
                }
                // The parent, which is the whole list cell, is hidden rather than only the model,
                // so an item already on truck 1 leaves no gap in the layout.
                ui.gameObject.transform.parent.gameObject.SetActive(visibility);
            }
        }
	    itemList.updateLayout(anim);
	}

    //remove the items from the truck
    public void onRemoveItems()
    {
        if (Config.instance.isPlayingSfx)
        {
            FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", btnRest);
        }
        if (drawerState == DrawerState.CLOSED)
        {
            return;
        }

        //with fewer than 2 items there is nothing to remove
	    if (truck.items.Count < 2)
	    {
	        return;
	    }

	    FBClassData userTruck = FBGameData.instance.getClassData("UserTruck");
    
	    // This keeps only rows on the "marker_body" marker, in both truck 1 and the working copy,
	    // so the body stays and everything attached to it is removed.
	    int bodyId= FBGameData.instance.getClassData("BodyMarker").getObject("name",new FBValue("marker_body")).id;
        List<FBClassObject> toRemove = new List<FBClassObject>();
        foreach (KeyValuePair<int, FBClassObject> pair in userTruck.objects)
        {
	        int tId = pair.Value.getFieldValue("truckId").intValue;
	        if (tId == 1 || tId == TRUCK_TMP_ID)
	        {
	            if (pair.Value.getFieldValue("marker").intValue != bodyId)
	            {
	                toRemove.Add(pair.Value);
	            }
	        }
	    }

        foreach (FBClassObject t in toRemove)
	    {
	        userTruck.removeObject(t.id);
	    }

	    refreshTruck();

        FBGameData.instance.saveGameDatabase(true);//save to the game database
	}

    void refreshTruck()
    {
        // Old item objects are cleaned up before initTruck builds new ones from the working copy.
        truck.cleanup();
        initTruck();
        updateItemsVisibility(true);
    }

    //this function is called when you 'BeginDrag'
    //when the dragging object is attached successfully
    void AttachObjectToTruck(FBUIEx obj)
    {
        FBUIEx[] uiElements = truck.GetComponentsInChildren<FBUIEx>();
        for (int i = 0; i < uiElements.Length; ++i)
        {
            FBClassData itemData = FBGameData.instance.getClassData("Item");
            FBClassData markerData = FBGameData.instance.getClassData("BodyMarker");
            FBClassData userTruckData = FBGameData.instance.getClassData("UserTruck");

            // Each truck element uses only its first dropTag, which must match a BodyMarker name.
            // Only active children are visited, and the droppable markers are active only when the
            // dragged item can go on them.
            string tag = uiElements[i].dropTag[0];
            int marker = markerData.getObject("name", new FBValue(tag)).id;

            int itemId = obj.data.id;

            //is the dragged item a gadget
            if (itemData.getObject(itemId).getFieldValue("itemId").stringValue.StartsWith("gadget"))
            {
                List<FBClassObject> gadgets = userTruckData.getObjects("truckId", new FBValue(TRUCK_TMP_ID));
                foreach (FBClassObject gadget in gadgets)
                {
                    int item = gadget.getFieldValue("item").intValue;
                    FBClassObject itemObject = itemData.getObject(item);
                    if (itemObject.getFieldValue("itemId").stringValue.StartsWith("gadget"))//a gadget is already on: remove it first
                    {
                        userTruckData.removeObject(gadget.id);
                    }
                }
            }
            //then put the dragged item on

            //select the item which is the same truckid and the same pos, mark it new values of item id (match the pos), else add a new UserTruck
            string[] keys = new string[] { "truckId", "marker" };
	        FBValue[] values = new FBValue[] {new FBValue(TRUCK_TMP_ID), new FBValue((FBDataType)markerData.classDef.id, marker)};
            // The working truck holds at most one row per marker. An existing row gets the new
            // item; otherwise a row is added.
            List<FBClassObject> toChange = userTruckData.getObjects(keys, values);
            if (toChange.Count > 0)
            {
                toChange[0].setFieldValue("item", new FBValue((FBDataType)itemData.classDef.id, itemId));
            }
            else
            {
                FBClassObject result = userTruckData.addObject();
                result.setFieldValue("truckId", new FBValue(TRUCK_TMP_ID));
                result.setFieldValue("marker", new FBValue((FBDataType)markerData.classDef.id, marker));
                result.setFieldValue("item", new FBValue((FBDataType)itemData.classDef.id, itemId));
            }
        }

        // The truck is rebuilt once, after every working-copy row has been written.
        refreshTruck();
    }
	
	//copy the items of truck id "idFrom" to truck id "idTo"
	//idTo is emptied first, then filled from idFrom
	void CopyTruckDataToTmp(int idFrom, int idTo)
    {
	    FBClassData userTruck = FBGameData.instance.getClassData("UserTruck");
	    List<FBClassObject> itemToRemove = new List<FBClassObject>();
	    // The source rows are collected before the target rows are removed.
	    List<FBClassObject> items = userTruck.getObjects("truckId", new FBValue(idFrom));
        
        //clean all items of truck to
        foreach (KeyValuePair<int, FBClassObject> pair in userTruck.objects)
	    {
	        if (pair.Value.getFieldValue("truckId").intValue == idTo)
	        {
	            itemToRemove.Add(pair.Value);
            }
	    }
	    foreach (FBClassObject t in itemToRemove)
        {
	        userTruck.removeObject(t.id);
	    }
        //then copy items of truck from to truck to

	    foreach (FBClassObject t in items)
        {
	        FBClassObject to = userTruck.addObject();
	        to.setFieldValue("truckId",new FBValue(idTo));
	        to.setFieldValue("item",t.getFieldValue("item"));
	        to.setFieldValue("marker",t.getFieldValue("marker"));
	    }
    }

    //highlight the dragged item on the truck
    void HighlightTruckItem(FBUIEx fbuiex,bool hili=true)
    {

        //get item's id and model
        string id = fbuiex.data.getFieldValue("itemId").stringValue;
        string model = fbuiex.data.getFieldValue("model").stringValue;
        // For example, model "x" gives "anim_x_select" when highlighting and "anim_x_idle"
        // otherwise.
        string param= "anim_"+model+(hili ? "_select" : "_idle");
        foreach (TruckItem truckItem in truck.items)
        {

            string itemId = truckItem.itemData.getFieldValue("itemId").stringValue;
            // Every truck item with the same itemId is animated, not just the first one.
            if (itemId == id)
            {
                Animator ani = truckItem.gameObject.GetComponentInChildren<Animator>();
                if (ani)
                {
                    ani.Play(param);
                }
            }
        }       
    }
    #endregion


    #region drawer animation
    //init the animation for the drawer
    void initDrawerAnimation()
    {
        drawerAnimator.enabled = false;
        // The customize UI is parked 999 units away on each axis instead of being deactivated, and
        // openDrawer brings it back to zero.
        uiCustomizeMisc.transform.localPosition = 999 * Vector3.one;
    }

    //open drawer
    IEnumerator openDrawer()
    {
        if (Config.instance.isPlayingSfx)
        {
            FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", truck.gameObject);
        }
        btnBack = FBUtils.findChildRecursively(uiCustomizeMisc.transform, "ui_button_back").gameObject;
        btnRest = FBUtils.findChildRecursively(uiCustomizeMisc.transform, "ui_button_reset").gameObject;

        btnBack.SetActive(false);
        btnRest.SetActive(false);

        //hide the start UI and its stars
        ui_Start.GetComponent<Animator>().Play("ui_start_close");
        hideStarsOnUiStart(chosenMap);

        //then look at "global_openDrawer"
        drawerState = DrawerState.OPENNING;
        drawerAnimator.enabled = true;
        drawerAnimator.Play("anim_UI_customize_drawer_open 0");
        // This waits one second for the drawer animation before the map flips away.
        yield return new WaitForSeconds(1.0f);

        listMap[currentMap].GetComponent<Animator>().Play("battle_map_Rflip");

        //the customizatio  misc is button_back/button_reset/item_info/category/title/item_list.It would zoom out 
        uiCustomizeMisc.transform.localPosition = Vector3.zero;
        //Unity's own API for the GameObject's local position, rotation and scale
        uiCustomizeMisc.transform.localScale = new Vector3(0f, 1f, 1f);
        uiCustomizeMisc.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(0.15f);
        battleMap.SetActive(false);


        // OPENNED is set 0.15 s after the scale tween starts, and the buttons appear 0.25 s later.
        // The whole opening takes about 1.4 s.
        drawerState = DrawerState.OPENNED;
        yield return new WaitForSeconds(0.25f);

        btnBack.SetActive(true);
        btnBack.GetComponent<Animator>().Play("ui_button_open");
        btnRest.SetActive(true);
        btnRest.GetComponent<Animator>().Play("ui_button_open");

        //up to now ,the customization drawer is opened
        onFilterItemTouched(prevFilterObject ? prevFilterObject.name : "UI_customize_icon_weapon");
    }

    IEnumerator closeDrawer()
    {
        if (Config.instance.isPlayingSfx)
        {
            FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", btnBack);
        }
        // While the state is CLOSING, both drawer touches are ignored until CLOSED.
        drawerState = DrawerState.CLOSING;

        battleMap.SetActive(true);
        listMap[currentMap].GetComponent<Animator>().Play("battle_map_Rout");
        updateStarsLv();

        uiCustomizeMisc.transform.DOScale(new Vector3(0f, 1f, 1f), 0.25f).SetEase(Ease.InSine);
        yield return new WaitForSeconds(0.25f);

        // The UI is moved away only after the 0.25 s shrink has finished.
        uiCustomizeMisc.transform.localPosition = 999 * Vector3.one;

        if (Config.instance.isPlayingSfx)
        {
            FBSoundManagerWwise.instance.playEvent("Drawer_Tab_All_Select", uiCustomizeMisc);
        }
        drawerAnimator.Play("anim_UI_customize_drawer_close");
        yield return new WaitForSeconds(1.0f);

        // CLOSED is set about 1.25 s after closing starts.
        drawerState = DrawerState.CLOSED;
    }
	#endregion

	#region level stars
	bool isLevelUnlocked(int level)
    {
        // This compares the one-based level with FFGame.instance.unlockedLevel.
        return level <= FFGame.instance.unlockedLevel;
    }
    int getLevelStars(int level)  //stars at the level
    {
        FBClassData uc = FBGameData.instance.getClassData("UserStar");
        FBClassObject o = uc.getObject("map", new FBValue(level));

        if (o == null)
        { 
            // A level with no UserStar row counts as 0 stars.
            return 0;
        }
        return o.getFieldValue("star").intValue;
    }

    void displayStarsOnMap()
    {
        for (int i = 0; i < levelMap.Count; i++)
        {
            for(int j = 0; j < convertStarFromData(getLevelStars(i)); j++)
            {
            }
        }
    }

    //show the chosen level's stars on the start UI
    void displayStarsOnUiStart(int selectLV)
    {
        ui_Start.SetActive(true);
        truck.gameObject.SetActive(false);
        uiCarInfo.SetActive(false);

        Text sub1 = FBUtils.findChildRecursively(ui_Start.transform, "text1").gameObject.GetComponent<Text>();
        Text sub2 = FBUtils.findChildRecursively(ui_Start.transform, "text2").gameObject.GetComponent<Text>();
        Text sub3 = FBUtils.findChildRecursively(ui_Start.transform, "text3").gameObject.GetComponent<Text>();

        switch (getLevelStars(selectLV))  //ui
        {
            case 1:
                sub1.text = "Win Stage";
                break;
            case 3:
                sub2.text = sub3.text = "Win in 1m";
                sub2.text = "50% HP";
                break;
            case 5:
                sub2.text = sub3.text = "50% HP";
                sub2.text = "Win in 1m";
                break;
            case 7:
                sub2.text = "50% HP";
                sub3.text = "Win in 1m";
                break;
        }

        // Objects named star1 to starN are shown, where N is the converted count. For example, a
        // stored 5 shows star1 and star2.
        for (int i = 1; i <= convertStarFromData(getLevelStars(selectLV)); i++)
        {
            GameObject uiStar = FBUtils.findChildRecursively(ui_Start.transform, "star" + i.ToString()).gameObject;
            uiStar.SetActive(true);
        }
    }

    void hideStarsOnUiStart(int chosenLv)
    {
        // This mirrors displayStarsOnUiStart, using the same level, so that the stars it showed
        // are the ones hidden.
        for (int i = 1; i <= convertStarFromData(getLevelStars(chosenLv)); i++)
        {

            GameObject uiStar = FBUtils.findChildRecursively(ui_Start.transform, "star" + i.ToString()).gameObject;
            uiStar.SetActive(false);
        }
    }
    //converting number of stars to only number one and two
    int convertStarFromData(int stars)
    {
        int convertedStars = 0;
        switch (stars)
        {
            case 1:
                convertedStars = 1;
                break;
            case 3:
            case 5:
                convertedStars = 2;
                break;
            case 7:
                convertedStars = 3;
                break;
        }
        return convertedStars;
    }
    #endregion

    #region sounds onclick
    void initSounds()
    {
        bgmBtn = FBUtils.findChildRecursively(speaker.transform, "speaker_play1").gameObject;
        sfxBtn = FBUtils.findChildRecursively(speaker.transform, "speaker_play2").gameObject;
    }

    bool AnimatorIsPlaying(Animator anim, string stateName)
    {
        // Only the current state of layer 0 is checked.
        return anim.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }
    public void onClickBgmSpeaker()
    {
        // If the button is in neither state, for example during a transition, the click is
        // ignored.
        if (AnimatorIsPlaying(bgmBtn.GetComponent<Animator>(), "speaker_anim_button1_on"))
        {
            Config.instance.isPlayingBgm = false;
            bgmBtn.GetComponent<Animator>().Play("speaker_anim_button1_off"); //off
        }
        else if (AnimatorIsPlaying(bgmBtn.GetComponent<Animator>(), "speaker_anim_button1_off"))//on
        {
            Config.instance.isPlayingBgm = true;
            bgmBtn.GetComponent<Animator>().Play("speaker_anim_button1_on");//on
        }
    }
    public void onClickSfxSpeaker()
    {
        if (AnimatorIsPlaying(sfxBtn.GetComponent<Animator>(), "speaker_anim_button2_on"))
        {
            Config.instance.isPlayingSfx = false;
            sfxBtn.GetComponent<Animator>().Play("speaker_anim_button2_off"); //off
        }
        else if (AnimatorIsPlaying(sfxBtn.GetComponent<Animator>(), "speaker_anim_button2_off")) 
        {
            Config.instance.isPlayingSfx = true;
            sfxBtn.GetComponent<Animator>().Play("speaker_anim_button2_on");//on
        }
    }

    void checkBehaviourSpeaker()
    {
        if (Config.instance.isPlayingSfx)
        {
            sfxBtn.GetComponent<Animator>().Play("speaker_anim_button2_on");
        }
        else if(!Config.instance.isPlayingSfx)
        {
            sfxBtn.GetComponent<Animator>().Play("speaker_anim_button2_off");
        }

        if (Config.instance.isPlayingBgm)
        {
            bgmBtn.GetComponent<Animator>().Play("speaker_anim_button1_on");
        }
        else if(!Config.instance.isPlayingBgm)
        {
            bgmBtn.GetComponent<Animator>().Play("speaker_anim_button1_off");
        }
    }

    #endregion

    #region choose battle map
    void setCurrentListMap()
    {
        // Pages hold three levels each, using the zero-based level index. For example,
        // unlockedLevel 5 gives index 4, which is page 1. Index 12 or more returns to page 0, and
        // unlockedLevel 0 leaves currentMap unchanged.
        int level = FFGame.instance.unlockedLevel - 1;
        if(level >= 0 && level < 3)
        {
            currentMap = 0;
        }
        else if(level >= 3 && level < 6)
        {
            currentMap = 1;
            // When the start page is not page 0, page 0 is hidden so that only one page is shown.
            listMap[0].SetActive(false);
        }
        else if (level >= 6 && level < 9)
        {
            currentMap = 2;
            listMap[0].SetActive(false);
        }
        else if (level >= 9 && level < 12)
        {
            currentMap = 3;
            listMap[0].SetActive(false);
        }
        else if(level >= 12)
        {
            currentMap = 0;
        }
    }

    public void startChooseBattleMap()
    {
        levelMap = new Dictionary<int, GameObject>();

        battle_map_button = FBUtils.findChildRecursively(battleMap.transform, "battle_map_button").gameObject;
        smallStars = GameObject.Find("ui_small_star");
        int i = 0;
        setCurrentListMap();
        listMap[currentMap].SetActive(true);
        for (int j = 0; j < listMap.Count; j++)
        {
            // The trigger box, 10 by 0.5 by 7.5, lets the pointer raise enter and exit events over
            // the page.
            FBUtils.addMissingComponent<BoxCollider>(listMap[j]).isTrigger = true;
            listMap[j].GetComponent<BoxCollider>().size = new Vector3(10, 0.5f, 7.5f);
            EventTrigger trigger = FBUtils.addMissingComponent<EventTrigger>(listMap[j]);
            // Clearing the existing triggers stops repeated calls from stacking listeners.
            trigger.triggers.Clear();

            /*managing mouse input*/
            EventTrigger.Entry mouseDown = new EventTrigger.Entry();
            mouseDown.eventID = EventTriggerType.PointerEnter;
            mouseDown.callback.AddListener((eventData) => { onPointerEnter(); });
            trigger.triggers.Add(mouseDown);

            EventTrigger.Entry mouseUp = new EventTrigger.Entry();
            mouseUp.eventID = EventTriggerType.PointerExit;
            mouseUp.callback.AddListener((eventData) => { onPointerExit(); });
            trigger.triggers.Add(mouseUp);


            foreach (Transform createMapBattle in listMap[j].transform)
            {
                if (createMapBattle.gameObject.name != "battle_map01")
                {
                    // The clone is created under the first child of battleMap and then moved under
                    // the page child.
                    GameObject go = Instantiate(battle_map_button.gameObject, battleMap.transform.GetChild(0));//indexzero object is camera
                    go.name = battle_map_button.name;
                    go.transform.SetParent(createMapBattle);
                    go.transform.position = createMapBattle.transform.position;
                    Vector3 pos = createMapBattle.transform.position;
                    // The button sits 0.5 along z from the page child, and its stars sit 0.2 below
                    // and 1.2 along z.
                    pos.z = pos.z + 0.5f;
                    go.transform.position = pos;

                    GameObject goStars = Instantiate(smallStars.gameObject, battleMap.transform.GetChild(0));
                    goStars.transform.SetParent(createMapBattle);
                    goStars.transform.position = createMapBattle.transform.position;
                    Vector3 starsPos = createMapBattle.transform.position;
                    starsPos.y -= 0.2f;
                    starsPos.z += 1.2f;
                    goStars.transform.position = starsPos;
                    // This name is what updateStarsLv looks up with the same counter value.
                    goStars.name = "ui_small_star_" + i;


                    if (go)
                    {
                        // The counter runs across all pages, so levelMap keys go from 0 to n-1 in
                        // page order and then child order. Key i is level i+1 everywhere in
                        // updateStarsLv.
                        levelMap.Add(i, go);
                        i++;
                    }

                    // Page children other than "battle_map01" must have integer names, or
                    // int.Parse throws. The name is the zero-based level index, so adding 1 gives
                    // the level tested for unlock.
                    if (isLevelUnlocked(int.Parse(createMapBattle.name) + 1))
                    {
                        go.GetComponent<Animator>().Play("battle_map_button_active"); //active idle 

                    }
                    else
                    {
                        go.GetComponent<Animator>().Play("battle_map_button_disable"); //disable 
                    }
                    
                }
            }
        }

        // The template is renamed only after cloning, so the clones keep the name
        // "battle_map_button".
        battle_map_button.name = "button";

        //when load , to check each level's shows and to check whether you can choose it and move to its scene
        updateStarsLv();

        fight = FBUtils.findChildRecursively(ui_Start.transform, "ui_button_fight").gameObject;
        nope = FBUtils.findChildRecursively(ui_Start.transform, "ui_button_exit").gameObject;
    }

    //swipe on the trackpad while pointing at the map to switch to the previous or next map
    public void UpdateChooseBattleMap()
    {
        if (isHover)
        {
            //swipe input because google has no mouse scroll wheel for Gear VR Controller's animation
            //get swiping direction
            //getting the start positions of the trackpad after pushed down
            if (GvrController.TouchDown)
            {
                touchDownPos = GvrController.TouchPos;
            }
            //getting the end positions of the trackpad after letting the fingers off
            if (GvrController.TouchUp)
            {

                // This is the horizontal trackpad travel from touch-down to touch-up. A positive
                // swipe of at least 0.35 goes to the previous page, and a negative one goes to the
                // next.
                float swipeAmp = GvrController.TouchPos.x - touchDownPos.x;
                //swipe left
                if (swipeAmp >= swipeAmpToChangePage && currentMap >= 1)
                {
                    listMap[currentMap].GetComponent<Animator>().Play("battle_map_Rflip");
                    if (Config.instance.isPlayingSfx)
                    {
                        FBSoundManagerWwise.instance.playEvent("Battle_Map_Swipe", listMap[currentMap]);
                    }
                    StartCoroutine(prevMap());
                }
                //swipe right
                if (swipeAmp <= -swipeAmpToChangePage && currentMap <= listMap.Count - 2)
                {
                    listMap[currentMap].GetComponent<Animator>().Play("battle_map_Lflip");

                    if (Config.instance.isPlayingSfx)
                    {
                        FBSoundManagerWwise.instance.playEvent("Battle_Map_Swipe", listMap[currentMap]);
                    }
                    StartCoroutine(nextMap());
                }
            }
        }
    }
    //update the level buttons and their small stars
    void updateStarsLv()
    {
        for (int i = 0; i < levelMap.Count; i++)
        {
            if (isLevelUnlocked(i + 1))
            {
                levelMap[i].gameObject.SetActive(true);
                levelMap[i].gameObject.GetComponent<Animator>().Play("battle_map_button_active");

            }
            else
            {
                levelMap[i].gameObject.GetComponent<Animator>().Play("battle_map_button_disable");
            }

            GameObject smallStars = FBUtils.findChildRecursively(battleMap.transform, "ui_small_star_" + i).gameObject;
            FBUtils.log(smallStars.name);
            // Plays one of the states "ui_small_star_0" to "ui_small_star_3", chosen by the
            // converted star count.
            smallStars.GetComponent<Animator>().Play("ui_small_star_" + convertStarFromData(getLevelStars(i + 1)));
        }
    }
    //procssing pointer exit/enter events 
    void onPointerEnter()
    {
        isHover = true;
    }

    void onPointerExit()
    {
        isHover = false;
    }

    IEnumerator prevMap()
    {
        yield return new WaitForSeconds(0.15f);
        // This waits 0.15 s for the flip animation before the pages are swapped.
        listMap[currentMap].SetActive(false);
        listMap[currentMap - 1].SetActive(true);
        listMap[currentMap - 1].GetComponent<Animator>().Play("battle_map_Lout");
        currentMap--;

        updateStarsLv();
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator nextMap()
    {
        yield return new WaitForSeconds(0.15f);
        listMap[currentMap].SetActive(false);
        listMap[currentMap + 1].SetActive(true);
        listMap[currentMap + 1].GetComponent<Animator>().Play("battle_map_Rout");
        currentMap++;

        updateStarsLv();
        yield return new WaitForSeconds(0.25f);
    }

    //when the level button is touched,this function would be called
    public void onChooseLevel()
    {
        if (drawerState ==DrawerState.CLOSED)
        {
            drawerBtn.gameObject.SetActive(false);
            GvrBasePointer pointer = GvrPointerManager.Pointer;
            RaycastResult rR = pointer.CurrentRaycastResult;
            if (Config.instance.isPlayingSfx)
            {
                FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", rR.gameObject);
            }
            int lv;
            // The pointer's target is a level button, and its parent is the page child named with
            // the zero-based level index. For example, lv 4 gives season 2 and num 2, which reads
            // "TXT_MAPNAME_02_2"; lv 0 reads "TXT_MAPNAME_01_1".
            if (int.TryParse(rR.gameObject.transform.parent.name, out lv))
            {
                int season = (lv / 3) + 1;
                int num = (lv % 3) + 1;
                mapName.text = FBTextManager.instance.getText("TXT_MAPNAME_" + season.ToString("00") + "_" + num.ToString());
                mapStage.gameObject.SetActive(false);

                // From here on the level is one-based, and chosenMap keeps the one-based value.
                lv += 1;

                FBUtils.log("level : " + lv);
                if (isLevelUnlocked(lv))
                {
                    displayStarsOnUiStart(lv);
                    ui_Start.GetComponent<Animator>().Play("ui_start_open");
                    rR.gameObject.GetComponent<Animator>().Play("battle_map_button_active_select_click");
                    chosenMap = lv;
                }
                else
                {
                    rR.gameObject.GetComponent<Animator>().Play("battle_map_button_disable_select_click");
                }
            }
        }
    }

    public void setBhvLvMap()
    {
        GvrBasePointer pointer = GvrPointerManager.Pointer;
        RaycastResult rR = pointer.CurrentRaycastResult;
    }
    public void clickUiStartBtn(string name)
    { 
        // "fight" matches anywhere in the name, while "nope" must match exactly.
        if(name.Contains("fight"))
        {
            if (Config.instance.isPlayingSfx)
            {
                FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", fight);
            }
            fight.gameObject.GetComponent<Animator>().Play("ui_button_idle_select_click");
            FFGame.instance.startBattle(chosenMap);
        }
        else if (name == "nope")
        {
            drawerBtn.gameObject.SetActive(true);
            if (Config.instance.isPlayingSfx)
            {
                FBSoundManagerWwise.instance.playEvent("Battle_Map_Action", nope);
            }
            nope.GetComponent<Animator>().Play("ui_button_idle_select_click");
            ui_Start.GetComponent<Animator>().Play("ui_start_close");
            hideStarsOnUiStart(chosenMap);
            truck.gameObject.SetActive(true);
            uiCarInfo.SetActive(true);
        }
    }



    #endregion

    #region car info
    void getInfoItem(FBUIEx item)
    {
        var itemName = FBUtils.findChildRecursively(uiItemInfo.transform, "item_name").gameObject;
        var category = FBUtils.findChildRecursively(uiItemInfo.transform, "item_category").gameObject;
        var info = FBUtils.findChildRecursively(uiItemInfo.transform, "marker1").gameObject;
        var info2 = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2").gameObject;


        var hp = FBUtils.findChildRecursively(uiItemInfo.transform, "ui_icon_heart").gameObject;
        var atk = FBUtils.findChildRecursively(uiItemInfo.transform, "ui_icon_sword").gameObject;
        var power = FBUtils.findChildRecursively(uiItemInfo.transform, "ui_icon_bolt").gameObject;

        string itemId = item.data.getFieldValue("itemId").stringValue;
        string itemName_ = item.data.getFieldValue("name").stringValue;
        string hp_ = item.data.getFieldValue("hp").floatValue.ToString();
        string atk_ = item.data.getFieldValue("atk").floatValue.ToString();
        string power_ = item.data.getFieldValue("power").floatValue.ToString();

        // The category is the text before the first underscore, so
        // "weapon_02_lv4_pellet_machinegun" shows "weapon". An id with no underscore shows whole.
        string[] split = itemId.Split(new char[] { '_' });
        itemName.GetComponent<Text>().text = itemName_;
        category.GetComponent<Text>().text = split[0];


        // The order of these checks matters. An id containing both "wheels" and "car" takes the
        // wheel layout, and any id matching none of the three takes the weapon layout.
        if (itemId.Contains("wheels"))
        {
            //info
            hp.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker1a").gameObject.transform.position;
            info2.SetActive(false);
            info.SetActive(true);

            //wheels only have one info
            FBUtils.findChildRecursively(uiItemInfo.transform, "info").gameObject.GetComponent<Text>().text = hp_;

            //wheel only needs hp icon
            hp.SetActive(true);
            power.SetActive(false);
            atk.SetActive(false);

        }
        else if (itemId.Contains("car"))
        {
            info.SetActive(false);
            info2.SetActive(true);

            //info
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2a").gameObject.GetComponent<Text>().text = hp_;
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2b").gameObject.GetComponent<Text>().text = power_;

            hp.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2a").gameObject.transform.position;
            power.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2b").gameObject.transform.position;
            hp.SetActive(true);
            power.SetActive(true);
            atk.SetActive(false);
        }
        else if (itemId.Contains("gadget"))
        {
            info.SetActive(false);
            info2.SetActive(true);

            //info
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2a").gameObject.GetComponent<Text>().text = hp_;
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2b").gameObject.GetComponent<Text>().text = power_;

            hp.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2a").gameObject.transform.position;
            power.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2b").gameObject.transform.position;
            hp.SetActive(true);
            power.SetActive(true);
            atk.SetActive(false);
        }
        else
        {
            info.SetActive(false);
            info2.SetActive(true);

            //info
            FBUtils.findChildRecursively(uiItemInfo.transform, "ui_icon_heart").gameObject.SetActive(false);
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2b").gameObject.GetComponent<Text>().text = power_;
            FBUtils.findChildRecursively(uiItemInfo.transform, "info2a").gameObject.GetComponent<Text>().text = atk_;

            power.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2b").gameObject.transform.position;
            atk.transform.position = FBUtils.findChildRecursively(uiItemInfo.transform, "marker2a").gameObject.transform.position;

            //only weapons have attack icon
            hp.SetActive(false);
            power.SetActive(true);
            atk.SetActive(true);

        }
    }
    void startCarInfo()
    {
        sword_info = FBUtils.findChildRecursively(uiCarInfo.transform, "sword_info").gameObject.GetComponent<Text>();
        heart_info = FBUtils.findChildRecursively(uiCarInfo.transform, "heart_info").gameObject.GetComponent<Text>();
        // The bolt text is the child named "both_info".
        bolt_info = FBUtils.findChildRecursively(uiCarInfo.transform, "both_info").gameObject.GetComponent<Text>();

        // The starting font size is kept so that displayCarInfo can enlarge it and later restore
        // it.
        initFontsize = bolt_info.fontSize;
    }
    void displayCarInfo()
    {
        sword_info.text = Truck.instance.consumeAtk.ToString();
        bolt_info.text = Truck.instance.consumePower.ToString()+'/' + Truck.instance.bodyPower.ToString() ;
        if (Truck.instance.consumePower > Truck.instance.bodyPower)
        {
            bolt_info.color = Color.red;
            // Over budget, the size is 1.5 times the starting size. For example, 20 becomes 30,
            // cast down to an int.
            bolt_info.fontSize = (int)(initFontsize * 1.5f);
        }
        else
        {
            bolt_info.color = Color.white;
            bolt_info.fontSize = initFontsize;
        }
        heart_info.text = Truck.instance.data.maxHp.ToString();
    }
    #endregion

    //the state of drawer
    enum DrawerState
    {
        CLOSING,
        CLOSED,
        OPENNING,
        OPENNED
    }
}
