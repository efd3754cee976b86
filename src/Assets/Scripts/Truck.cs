/*
 * Builds a physical truck from TruckData and tracks its battle state. init clones each listed
 * item's pooled model, attaches the first as the body and places the rest on the body's named
 * markers. It adds a TruckItem to each part and sums the body's power against what wheels and
 * other parts consume. In CUSTOMIZE the body's markers become drop targets and the truck spins; in
 * any later state it is turned to face its side and its bars are set. updateHp applies damage
 * during FIGHT, and at zero it strips the parts, launches the body and moves the battle to RESULT.
 * TruckData builds the parallel item and marker lists from either a player build or map data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;

public class Truck : MonoBehaviour {
    public enum State
    {
        CUSTOMIZE,
        BATTLE,
		IDLE,
		START,
		READY,
		FIGHT,
		CHANGEDIRECT,
		AVOID
    }

    public TruckData data;
	public static Truck instance;

	[HideInInspector]
	public List<TruckItem> items;

	[HideInInspector]
	public int index = 0;

	[HideInInspector]
	public Truck opponent;
    
	[HideInInspector]
	public List<WheelCollider> wheelColliders;

	[HideInInspector]
	public TruckItem bodyItem;

	public Image angryBarFill;
	public Text truckName;

	public ParticleSystem particleAngry;

	public float currentTime = 0;
	float percentage = 0;
	
	public GameObject circleHealthBar;
	public GameObject circleAngryBar;

	public GameObject hpBar;
	public GameObject atkBar;
	
	public Image hpImg;

	public Animator controllerAnimator;
	private GameObject hpEffect;

	private List<GameObject> allchildren = new List<GameObject>();

	/// <summary>
	/// Net power after parts. A body of 100, a wheel of 8 (four copies at 2 each) and a part of 30
	/// give 100 - 8 - 30 = 62.
	/// </summary>
	public float power {
		get {
			return bodyPower - consumePower;
		}
	}

	public float bodyPower = 0.0f, consumePower = 0.0f, consumeAtk = 0f;

	public bool isForward = false;

	TruckItem gadget;

	public List<GameObject> listParticles;
	/// <summary>
	/// Order matters: init treats every value after CUSTOMIZE as a battle state through state &gt;=
	/// BATTLE.
	/// </summary>
	[HideInInspector]
    public State state = State.CUSTOMIZE;


	void Awake()
	{
		instance = this;

	}

	/// <summary>
	/// Needs data set and data.itemList[0] to be the body, because later items are placed on the
	/// body's transform and wheels read bodyItem.groundClearance. items is appended to, not
	/// cleared, so cleanup must run before a second init.
	/// </summary>
	public void init () {
		data.hp = data.maxHp;
		currentTime = 0;

		GameObject bodyObject = null;
		Transform bodyTransform = null;
		Rigidbody bodyRigidBody = null;
		bodyPower = consumePower = consumeAtk = 0;
		listParticles = new List<GameObject>();

		gadget = null;
		percentage = 0f;
		particleAngry = null;
		for (int i = 0; i < data.itemList.Count; ++i)
		{
			FBClassObject itemData = data.itemList [i];
			// The pooled object is only a template: it is activated, instantiated and returned at
			// once, so the truck works on its own copy.
			GameObject itemObject = FBPoolManager.instance.getPoolObject(itemData.getFieldValue ("model").stringValue);
			itemObject.SetActive (true);
			GameObject itemObject2 = Instantiate (itemObject);
			FBPoolManager.instance.returnObjectToPool (itemObject);
			itemObject = itemObject2;

			if (i == 0) {
				bodyObject = itemObject;
				bodyTransform = bodyObject.transform;
				bodyRigidBody = bodyObject.GetComponentInChildren<Rigidbody> ();

				itemObject.transform.parent = transform;
				itemObject.transform.localPosition = Vector3.zero;
				Transform centerOfMass = FBUtils.findChildRecursively (bodyObject.transform, "center_of_mass");

				// A center_of_mass child sets the exact point; without one, the default center is
				// lowered by 7 units on y.
				if (centerOfMass) {
					bodyRigidBody.centerOfMass = centerOfMass.localPosition;
				} else {
					bodyRigidBody.centerOfMass = new Vector3 (bodyRigidBody.centerOfMass.x, bodyRigidBody.centerOfMass.y - 7f, bodyRigidBody.centerOfMass.z);
				}

				if (state == State.CUSTOMIZE)
				{

					Transform[] bodyChildren = bodyObject.GetComponentsInChildren<Transform>();

					for (int a = 0; a < bodyChildren.Length; a++)
					{
						string markerName = bodyChildren[a].name;

						if (markerName.StartsWith("marker_"))
						{
							// All four wheel markers share the single tag "marker_wheel", so a
							// wheel can be dropped on any of them.
							if (markerName.StartsWith("marker_wheel"))
							{
								markerName = "marker_wheel";
							}

							GameObject markerObject = bodyChildren[a].gameObject;

							FBUIEx drop = FBUtils.addMissingComponent<FBUIEx>(markerObject);
							
							drop.dropTag = new string[] { markerName };
						}
					}
				}
				else
				{
					truckName.text = itemData.getFieldValue ("name").stringValue;
				}
			}
			else
			{
				// itemMarkers runs parallel to itemList, so index i gives this item's marker name.
				Transform markerTransform = FBUtils.findChildRecursively(bodyTransform, data.itemMarkers[i]);
				itemObject.transform.position = markerTransform.position;
				FixedJoint fixedJoint = itemObject.GetComponentInChildren<FixedJoint>();

				// Parts with a FixedJoint are joined to the body's rigidbody and parented to the
				// truck; other parts are parented to the marker's parent.
				if (fixedJoint)
				{
					fixedJoint.connectedBody = bodyRigidBody;
					itemObject.transform.parent = transform;
				}
				else
				{
					itemObject.transform.parent = markerTransform.transform.parent;
				}
			}
		
			TruckItem item = FBUtils.addMissingComponent<TruckItem> (itemObject);
			item.itemData = itemData;
			item.parent = this;
			item.init ();
			items.Add (item);

			if (item.type == TruckItem.Type.BODY)
			{
				bodyItem = item;
				bodyPower += itemData.getFieldValue("power").floatValue;
			}
			else if (item.type == TruckItem.Type.WHEEL)
			{
				float groundClearance = bodyItem.groundClearance;
				WheelCollider wheel = itemObject.transform.GetComponent<WheelCollider>();
				// Lifts the wheel to match the body's ground clearance: a radius of 1.5 and a
				// clearance of 0.5 raise it by 1 unit.
				float distance = wheel.radius - groundClearance;
				itemObject.transform.position = new Vector3(itemObject.transform.position.x, itemObject.transform.position.y + distance, itemObject.transform.position.z);
				// TruckData repeats each wheel four times, so a quarter per copy adds up to the
				// wheel's listed power once.
				consumePower += itemData.getFieldValue ("power").floatValue / 4;
			}
			else
			{
				consumePower += itemData.getFieldValue ("power").floatValue;
				consumeAtk += itemData.getFieldValue ("atk").floatValue;
			}

			// When more than one gadget is present, the last one in itemList is used.
			if (item.type == TruckItem.Type.GADGET_BALLOON || item.type == TruckItem.Type.GADGET_BOOSTER || item.type == TruckItem.Type.GADGET_PUNCH)
			{
				gadget = item;
			}

		}
		
		if (state >= State.BATTLE)
		{
			// Index 0 faces +90 degrees of yaw and every other index faces -90. The bars scale
			// against the shared Config.instance.maxHp, not this truck's maxHp.
			transform.localRotation = Quaternion.Euler (0, index == 0 ? 90 : -90, 0);
			hpBar.transform.DOScaleX (data.hp/Config.instance.maxHp, 0.1f);
			atkBar.transform.DOScaleX (data.atk/Config.instance.maxHp, 0.1f);
			// hpEffect is found only here, so updateHp relies on an init run in a battle state.
			hpEffect = FBUtils.findChildRecursively (hpBar.transform, "effect_hp_reduce").gameObject;
		} else {
			Vector3 bodyRotation = transform.localRotation.eulerAngles;
			bodyRotation.y += 360f;
			// Killing running tweens first keeps repeated init calls from stacking spins. The spin
			// is a linear 360-degree turn every 15 seconds, looping forever, and runs only when
			// itemList has more than one entry.
			transform.DOKill(false);
			if (data.itemList.Count > 1)
				transform.DOLocalRotate (bodyRotation, 15, RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);
		}
	}

	/// <summary>
	/// Returns each item's object to the pool, or destroys it when the pool returns false, then
	/// empties items and clears data; data must be set again before the next init.
	/// </summary>
	public void cleanup()
	{
		foreach (TruckItem item in items)
		{
			if (!item || !item.gameObject)
            {
                continue;
            }

			if (!FBPoolManager.instance.returnObjectToPool(item.gameObject))
			{
				Destroy(item.gameObject);
			}
		}
		items.Clear ();
		data = null;

	}

    /// <summary>
    /// Returns the first item of that type, or null if there is none.
    /// </summary>
    public TruckItem getItemByType(TruckItem.Type type)
    {
        int size = items.Count;
        for (int i = 0; i < size; ++i)
        {
            if (items[i].type == type)
            {
                return items[i];
            }
        }

        return null;
    }

	//health
	public void updateHp(float hp)
	{
		// hp is a change added to the current value, so damage arrives as a negative number.
		// currentTime grows on every call, even when the state check below returns early.
		currentTime += Time.deltaTime;

		if (BattleScene.instance.state != BattleScene.State.FIGHT)
		{
			return;
		}

		data.hp += hp;

		// At zero, HP is clamped and a pooled explosion plays at the body. Non-body parts are
		// removed, the body's animator gets isDead and an upward impulse of 5000, and the battle
		// moves to RESULT.
		if (data.hp <= 0)
		{
			data.hp = 0;
			var item = FBPoolManager.instance.getPoolObject("effect_explosive_core");
			item.SetActive(true);
			DetachItemFromBody();
			bodyItem.transform.GetComponentInChildren<Animator>().SetBool("isDead", true);
			bodyItem.rigidBody.AddForceAtPosition(transform.up * 5000, bodyItem.rigidBody.centerOfMass, ForceMode.Impulse);
			item.transform.position = bodyItem.transform.position;
			item.GetComponent<ParticleSystem>().Play();
			BattleScene.instance.setState(BattleScene.State.RESULT);
		}
		// An hp of 30 out of a maxHp of 120 gives a fill of 0.25.
		hpImg.fillAmount = data.hp / data.maxHp;
		string animName = index == 0 ? "anim_UI_remote_hp_user_reduce" : "anim_UI_remote_hp_enemy_reduce";
		controllerAnimator.Play (animName);
		// Puts the sparks at the fill's edge: a bar 200 wide at x scale 1 with a fill of 0.25
		// gives an xPos of -50, then 6 is added.
		float xPos = -(hpBar.GetComponent<RectTransform> ().rect.width * hpBar.transform.localScale.x * hpImg.fillAmount);
		hpEffect.transform.localPosition = new Vector3 (xPos+6, 0, 0);            
		hpEffect.GetComponent<ParticleSystem> ().Play ();

		if (circleHealthBar)
		{
			circleHealthBar.GetComponentInChildren<Image>().fillAmount = data.hp/data.maxHp;
		}
	}


	/// <summary>
	/// Returns all non-body items and the particles to the pool.
	/// </summary>
	private void DetachItemFromBody()
	{
		// Parts are pooled or destroyed but left in items, which cleanup later skips when their
		// objects are gone.
		foreach (TruckItem item in items)
		{
			if (item.type != TruckItem.Type.BODY)
			{
				if (!FBPoolManager.instance.returnObjectToPool(item.gameObject))
				{
					Destroy(item.gameObject);
				}
			}
		}

		foreach (GameObject particle in listParticles)
		{
			FBPoolManager.instance.returnObjectToPool(particle);
		}
	}

	//update
	void Update () {
		
		if (gadget && gadget.cooldownInterval != 0)
		{
			// Cooldown progress from 0 to 1: a timer of 2 with an interval of 8 gives 0.75. A zero
			// interval is skipped so there is no division by zero.
			percentage = 1f - gadget.cooldownTimer / gadget.cooldownInterval;
			if (angryBarFill)
				angryBarFill.fillAmount =  percentage;
		}

		if (particleAngry)
		{
			if (false == particleAngry.isPlaying)
			{
				// The same 0.98 threshold starts and stops the effect, so it plays only while the
				// gadget is nearly ready.
				if (percentage >= 0.98f)
				{
					particleAngry.Play();
				}
			}
			else
			{
				if (percentage < 0.98f)
				{
					particleAngry.Stop();
				}
			}
		}
		
		if (circleHealthBar)
		{
			// The circle bars follow the body but keep identity rotation, so they don't turn with
			// the truck.
			circleHealthBar.transform.position = bodyItem.transform.position;
			circleHealthBar.transform.rotation = Quaternion.identity;
		}
		
		if (circleAngryBar)
		{
			circleAngryBar.transform.position = bodyItem.transform.position;
			circleAngryBar.transform.rotation = Quaternion.identity;
		}
	}
	
}

/// <summary>
/// Keeps a truck's parts as parallel lists itemList and itemMarkers, with the body at index 0, plus
/// summed hp, atk and wheelSpeed.
/// </summary>
public class TruckData
{
	public List<FBClassObject> itemList;
    public List<string> itemMarkers;
	public string name;
    public float hp;
    public float maxHp;
    public float atk;
    public float wheelSpeed;
    
    public TruckData(string name, List<FBClassObject> truckItems)
    {
        this.name = name;
        int size = truckItems.Count;
        itemList = new List<FBClassObject>(size);
        itemMarkers = new List<string>(size);
        FBClassData markerData = FBGameData.instance.getClassData("BodyMarker");
        FBClassData itemData = FBGameData.instance.getClassData("Item");
        maxHp = 0;
        atk = 0;
		wheelSpeed = 0;
        for (int i = 0; i < size; ++i)
        {
            FBClassObject truckItem = truckItems[i];
            int markerId = truckItem.getFieldValue("marker").intValue;
            string markerName = markerData.getObject(markerId).getFieldValue("name").stringValue;
            int itemId = truckItem.getFieldValue("item").intValue;
            FBClassObject item = itemData.getObject(itemId);
            // The body goes to the front wherever it sits in truckItems, which is what init relies
            // on.
            if (markerName == "marker_body") {
                itemMarkers.Insert(0, markerName);
                itemList.Insert(0, item);
            } else {
                itemMarkers.Add(markerName);
                itemList.Add(item);
            }

			//If the item is a wheel, add the other 3 wheels into the itemLists
			if (markerName != null && markerName.Contains("wheel"))
			{
				for (int wheel = 2; wheel <= 4; ++wheel)
				{
					itemList.Add(item);
					itemMarkers.Add(markerName + wheel.ToString());
				}
			}

            // Stats are summed once per input entry, so a wheel's hp and atk count once even
            // though it appears four times.
            maxHp += item.getFieldValue("hp").floatValue;
            atk += item.getFieldValue("atk").floatValue;
            
        }
        hp = maxHp;
    }

    /// <summary>
    /// Builds an enemy from map data: one body, four copies of one wheel, and up to four weapon
    /// slots whose wppos, wp and atk fields share a suffix from 1 to 4.
    /// </summary>
    public TruckData(FBClassObject mapData)
    {
        name = "Enemy " + mapData.getFieldValue("map").intValue.ToString();
        FBClassData markerData = FBGameData.instance.getClassData("BodyMarker");
        FBClassData itemData = FBGameData.instance.getClassData("Item");
        itemList = new List<FBClassObject>();
        itemMarkers = new List<string>();
        atk = 0;
        FBValue val = mapData.getFieldValue("body");
        FBClassObject item = itemData.getObject(val.intValue);
        itemMarkers.Add("marker_body");
        itemList.Add(item);

		FBValue wheelValue = mapData.getFieldValue("wheel");

		FBClassObject wp = itemData.getObject(wheelValue.intValue);

		itemMarkers.Add("marker_wheel");
		itemMarkers.Add("marker_wheel2");
		itemMarkers.Add("marker_wheel3");
		itemMarkers.Add("marker_wheel4");

		itemList.Add(wp);
		itemList.Add(wp);
		itemList.Add(wp);
		itemList.Add(wp);

		for (int i = 1; i <= 4; i++)
        {
            val = mapData.getFieldValue("wppos" + i);
            string markerName = markerData.getObject(val.intValue).getFieldValue("name").stringValue;
            // A slot is skipped when its marker or its weapon is named "none".
            if (markerName == "none")
            {
                continue;
            }
            val = mapData.getFieldValue("wp" + i);
            wp = itemData.getObject(val.intValue);
            string wpName = wp.getFieldValue("name").stringValue;

            if (wpName == "none") {
                continue;
            }
            float wpAtk = mapData.getFieldValue("atk" + i).floatValue;

            // The slot's atk is set on a clone of the looked-up item; only slot atk values add to
            // the truck's atk.
            wp = wp.clone();

            wp.setFieldValue("atk", new FBValue(wpAtk));

            itemMarkers.Add(markerName);
            itemList.Add(wp);
            atk += wpAtk;
        }
        // HP comes straight from the map, not from item stats.
        hp = maxHp = mapData.getFieldValue("hp").floatValue;
		
		wheelSpeed = mapData.getFieldValue ("wheelSpeed").floatValue;
    }
}
