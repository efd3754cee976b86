/*
 * Drives every part of a truck (body, wheels, melee weapons, guns, their bullets and gadgets) from
 * one component, choosing its behaviour from the itemId in itemData. The owner must set itemData
 * and parent before calling init(). init() reads the part's stats and layer from game data and
 * runs a per-type setup; from then on LateUpdate runs a per-type update each frame once the parent
 * Truck's state reaches READY. Physics callbacks send trigger contacts to the weapon item that
 * owns the other collider, and the body sends contacts on punch colliders to the punch item. All
 * parts share state through the parent Truck: wheelColliders, bodyItem, opponent, listParticles,
 * state and isForward. Guns spawn pooled bullets that get their own TruckItem and init() call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TruckItem : MonoBehaviour {

	public FBClassObject itemData;

	public Truck parent;

	/// <summary>
	/// Explosion radius and upward modifier passed to AddExplosionForce when a crayon bullet lands.
	/// </summary>
	private float radius = 3f;

	private float upForce = 1f;

	private float power = 10f;

	/// <summary>
	/// Bullets have their own types so that a spawned bullet can run through this same component
	/// with its own init and update.
	/// </summary>
	public enum Type : int {
		UNKNOWN = 0,
		BODY = 1,
		WHEEL = 2,
		WEAPON_BULB = 3,
		WEAPON_PAINTER = 4,
		WEAPON_SHIT = 5,
		WEAPON_CAN = 6,
		WEAPON_SPINNER = 7,
		WEAPON_CRAYON = 8,
		WEAPON_CAN_BULLET = 9,
		WEAPON_CRAYON_BULLET = 10,
		GADGET_BOOSTER = 11,
		GADGET_BALLOON = 12,
		GADGET_PUNCH = 13,
	}

	private float atk;

	private float mass;

	/// <summary>
	/// Holds different values for each type: a countdown to the next target scan on the body, the
	/// time since the last shot on guns and the painter, the lifetime on bullets, and a 0/1/2 phase
	/// on the balloon.
	/// </summary>
	private float timer;

	private float interval;

	/// <summary>
	/// LateUpdate counts this down to 0. A gadget can fire only at 0, and firing sets it back to
	/// cooldownInterval, which is the WeaponGadget interval.
	/// </summary>
	public float cooldownTimer;

	public float cooldownInterval;

	private float force;

	private Animator animator;

	private float param1, param2, param3;

	[HideInInspector]
	public Type type;

	private GameObject particle;

	private Transform particleMarker;

	[HideInInspector]
	public Rigidbody rigidBody;

	//body
	public float bodyViewRadius;

	public float bodyViewAngle;

	/// <summary>
	/// Maximum steer angle for the front wheels. initWheel writes it from WheelParam; initBody does
	/// not set it.
	/// </summary>
	private float bodySteerAngle;

	private float bodyUpdateInterval;

	public Transform bodyVisibleTarget;

	private LayerMask obstacleMask;

	private Transform sensorFront;

	private Transform sensorFrontLeft;

	private Transform sensorFrontRight;

	private Transform sensorBack;

	private float sensorLength;

	public Transform radar;

	public float groundClearance;

	public UnityEngine.AI.NavMeshAgent navmeshAgent;

	private Transform navMeshTransform;

	//end body

	//wheel
	private WheelCollider wheelCollider;

	public float wheelSpeed;

	/// <summary>
	/// Set on every wheel registered after the first two in parent.wheelColliders. The body steers
	/// indexes 0 and 1 as the front wheels.
	/// </summary>
	private bool isBackWheel;

	//end wheel

	//gun
	private GameObject gunBulletMarker;

	//end gun

	//bomb
	private bool isUsed;
	//end bomb

	//bullet
	private FBClassObject gunBulletData;

	private Dictionary<GameObject, int> dic;

	/// <summary>
	/// Squared launch speed. A can bullet speeds itself up whenever its squared speed falls to half
	/// of this.
	/// </summary>
	private float forceMagnitude;

	/// <summary>
	/// Collisions left before a can bullet goes back to the pool. It starts from param1, rounded.
	/// </summary>
	private int bulletHitCount;
	//end bullet

	//spinner
	private bool spinnerHitOpponent;
	//end spinner

	//booster
	private Rigidbody boosterParentRigidBody;
	//end booster

	public TruckItem() {}

	/// <summary>
	/// The body and wheel checks use substrings and run first, so any id containing "body" or
	/// "wheel" maps to those types; every other id needs an exact match. Bullet ids are the gun id
	/// plus "_bullet", which is how initGun builds them. An unmatched id gives UNKNOWN, which gets
	/// no per-type init or update.
	/// </summary>
	private Type itemTypeNameToId(string name) {
		if (name.IndexOf("body") >= 0) {
			return Type.BODY;
		}
		if (name.IndexOf("wheel") >= 0) {
			return Type.WHEEL;
		}
		if (name == "weapon_part_01") {
			return Type.WEAPON_BULB;
		}
		if (name == "weapon_part_02") {
			return Type.WEAPON_PAINTER;
		}
		if (name == "weapon_part_03") {
			return Type.WEAPON_SHIT;
		}
		if (name == "weapon_part_04") {
			return Type.WEAPON_CAN;
		}
		if (name == "weapon_part_05") {
			return Type.WEAPON_SPINNER;
		}
		if (name == "weapon_part_06") {
			return Type.WEAPON_CRAYON;
		}
		if (name == "weapon_part_04_bullet") {
			return Type.WEAPON_CAN_BULLET;
		}
		if (name == "weapon_part_06_bullet") {
			return Type.WEAPON_CRAYON_BULLET;
		}
		if (name == "gadget_part_01") {
			return Type.GADGET_BOOSTER;
		}
		if (name == "gadget_part_02") {
			return Type.GADGET_BALLOON;
		}
		if (name == "gadget_part_03") {
			return Type.GADGET_PUNCH;
		}

		return Type.UNKNOWN;
	}

	public void init() {
		// type must be set before the dispatch below, and mass must be set before it is added to
		// the body at the end.
		type = itemTypeNameToId(itemData.getFieldValue("itemId").stringValue);
		mass = itemData.getFieldValue("mass").floatValue;
		atk = itemData.getFieldValue("atk").floatValue;
		timer = 0;

		int layerId = itemData.getFieldValue("layer").intValue;

		// Each truck's parts get their own layer by appending parent.index. For example, a Layer
		// row named "BODY" on truck 1 gives "BODY1", which updateVisibleTarget and
		// checkHitOpponent later rely on.
		string layerName = FBGameData.instance.getClassData("Layer").getObject(layerId).getFieldValue("name").stringValue + parent.index;

		FBUtils.setLayerRecursively(gameObject, LayerMask.NameToLayer(layerName));

		// Items without a WeaponGadget row get null here, so interval, force and the params stay
		// 0.
		FBClassObject itemParam = getItemParam("WeaponGadget");

		if (itemParam != null) {
			interval = itemParam.getFieldValue("interval").floatValue;
			force = itemParam.getFieldValue("force").floatValue;
			param1 = itemParam.getFieldValue("param1").floatValue;
			param2 = itemParam.getFieldValue("param2").floatValue;
			param3 = itemParam.getFieldValue("param3").floatValue;
			cooldownTimer = 0;
			cooldownInterval = interval;
		}

		animator = GetComponentInChildren<Animator>();

		if (type == Type.BODY) {
			initBody();
		}
		else if (type == Type.WHEEL) {
			initWheel();
		}
		else if (type == Type.WEAPON_BULB) {
			initBulb();
		}
		else if (type == Type.WEAPON_SHIT) {
			initShit();
		}
		else if (type == Type.WEAPON_CAN || type == Type.WEAPON_CRAYON) {
			initGun();
		}
		else if (type == Type.WEAPON_CAN_BULLET || type == Type.WEAPON_CRAYON_BULLET) {
			initBullet();
		}
		else if (type == Type.WEAPON_SPINNER) {
			initSpinner();
		}
		else if (type == Type.WEAPON_PAINTER) {
			initPainter();
		}
		else if (type == Type.GADGET_BOOSTER) {
			initBooster();
		}
		else if (type == Type.GADGET_BALLOON) {
			initBalloon();
		}
		else if (type == Type.GADGET_PUNCH) {
			initPunch();
		}

		// A part without its own Rigidbody adds its mass to the body's Rigidbody. Wheels are
		// skipped because their mass goes to the WheelCollider. Objects parented straight to the
		// world transform are skipped too, which covers bullets, because updateGun reparents them
		// before calling init. The body's init must already have run so that its rigidBody exists.
		if (mass != 0 && rigidBody == null && type != Type.WHEEL && transform.parent != getWorldTransform()){
			parent.getItemByType(Type.BODY).rigidBody.mass += mass;
		}
	}

	private FBClassObject getItemParam(string className) {
		int itemClassId = FBGameData.instance.getClassData("Item").classDef.id;
		// Finds the row of className whose "item" field refers to this item's id, with the value
		// typed by the Item class id.
		FBClassObject result = FBGameData.instance.getClassData(className).getObject("item", new FBValue((FBDataType) itemClassId, itemData.id));
		return result;
	}

	/// <summary>
	/// Fires on the part that was touched. It passes its own gameObject to the melee weapon that
	/// owns the other collider, so the weapon's handler checks whether that part is on a BODY
	/// layer.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (parent.state < Truck.State.READY) {
			return;
		}
		var item = other.gameObject.GetComponentInParent<TruckItem>();

		if (item) {
			if (item.type == Type.WEAPON_SHIT) {
				item.onCollisionEnterShit(gameObject, other);
			}

			if (item.type == Type.WEAPON_SPINNER) {
				item.onCollisionEnterSpinner(gameObject, other);
			}

			if (item.type == Type.WEAPON_PAINTER) {
				item.onCollisionEnterPainter(gameObject, other);
			}

			if (item.type == Type.WEAPON_BULB) {
				item.onCollisionEnterBulb(gameObject, other);
			}
		}
	}

	/// <summary>
	/// Unlike Enter and Exit, the spinner handles its own stay events, with the other object as the
	/// target.
	/// </summary>
	void OnTriggerStay(Collider other) {
		if (parent.state < Truck.State.READY) {
			return;
		}

		if (type == Type.WEAPON_SPINNER) {
			onCollisionStaySpinner(other.gameObject, other);
		}
	}

	/// <summary>
	/// Not gated by state, so weapon flags and particles are still cleared before the truck is
	/// READY.
	/// </summary>
	void OnTriggerExit(Collider other) {
		var item = other.gameObject.GetComponentInParent<TruckItem>();

		if (item) {
			if (item.type == Type.WEAPON_SHIT) {
				item.onCollisionExitShit(gameObject);
			}

			if (item.type == Type.WEAPON_SPINNER) {
				item.onCollisionExitSpinner(gameObject);
			}

			if (item.type == Type.WEAPON_PAINTER) {
				item.onCollisionExitPainter();
			}

			if (item.type == Type.WEAPON_BULB) {
				item.onCollisionExitBulb(gameObject);
			}
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (parent.state < Truck.State.READY) {
			return;
		}

		// Colliders of child parts such as the punch belong to the body's Rigidbody, so the body
		// gets their collisions. Contacts whose own collider sits under a punch item are sent on
		// to that item.
		if (type == Type.BODY) {
			onCollisionEnterBody(collision);
			foreach (ContactPoint contact in collision.contacts) {
				TruckItem contactItem = contact.thisCollider.gameObject.GetComponentInParent<TruckItem>();
				if (contactItem.type == Type.GADGET_PUNCH) {
					contactItem.onCollisionEnterPunch(collision.gameObject);
				}
			}
		}
		else if (type == Type.WEAPON_CAN_BULLET || type == Type.WEAPON_CRAYON_BULLET) {
			onCollisionEnterBullet(collision);
		}
		
	}

	void OnCollisionStay(Collision collision) {
		if (parent.state < Truck.State.READY) {
			return;
		}
	}

	void OnCollisionExit(Collision collision) {
		if (type == Type.WEAPON_CAN_BULLET || type == Type.WEAPON_CRAYON_BULLET) {
			onCollisionExitBullet(collision);
		}
	}

	void LateUpdate () {
		if (parent.state < Truck.State.READY) {
			return;
		}
		FBUtils.log(parent.state.ToString());

		// The cooldown is clamped so it stops at 0 instead of going negative.
		if (cooldownTimer > 0) {
			cooldownTimer -= Time.deltaTime;
			if (cooldownTimer < 0)
				cooldownTimer = 0;
		}

		if (type == Type.BODY) {
			updateBody();
		}
		else if (type == Type.WHEEL) {
			updateWheel();
		}
		else if (type == Type.WEAPON_BULB) {
			updateBulb();
		}
		else if (type == Type.WEAPON_SHIT) {
			updateShit();
		}
		else if (type == Type.WEAPON_CAN || type == Type.WEAPON_CRAYON) {
			updateGun();
		}
		else if (type == Type.WEAPON_CAN_BULLET || type == Type.WEAPON_CRAYON_BULLET) {
			updateBullet();
		}
		else if (type == Type.WEAPON_SPINNER) {
			updateSpinner();
		}
		else if (type == Type.WEAPON_PAINTER) {
			updatePainter();
		}
		else if (type == Type.GADGET_BOOSTER) {
			updateBooster();
		}
		else if (type == Type.GADGET_BALLOON) {
			updateBalloon();
		}
		else if (type == Type.GADGET_PUNCH) {
			updatePunch();
		}
	}

	/// <summary>
	/// Any layer whose name starts with "BODY" counts as a hit. The damage always goes to
	/// parent.opponent, whichever body obj belongs to.
	/// </summary>
	private bool checkHitOpponent(GameObject obj) {
		if (LayerMask.LayerToName(obj.layer).StartsWith("BODY")) {
			parent.opponent.updateHp(-atk);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The truck's own parent serves as the scene container for bullets and particles.
	/// </summary>
	private Transform getWorldTransform(){
		return parent.gameObject.transform.parent;
	}

	//true on ground, false on air
	private bool isGrounded(int wheelsCount = 1) {
		foreach (WheelCollider wheel in parent.wheelColliders) {
			if (wheel.isGrounded) {
				wheelsCount--;
				if (wheelsCount <= 0)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the truck with index 0 reacts to the controller click, so gadgets on the other truck
	/// never fire through this.
	/// </summary>
	private bool isAction() {
		return parent.index == 0 && GvrController.ClickButtonDown;
	}

	/// <summary>
	/// Counts normalizedTime ≤ 0 (not started) or ≥ 1 (one full cycle done) as finished.
	/// </summary>
	private bool isAnimationFinished() {
		float time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		return time <= 0 || time >= 1;
	}

	private bool AnimatorIsPlaying() {
		return animator.GetCurrentAnimatorStateInfo(0).length > animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	private bool AnimatorIsPlaying(string stateName) {
		return AnimatorIsPlaying() && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
	}

	private void initParticle() {
		particleMarker = FBUtils.findChildRecursively(transform, "particle_marker");
		particle = null;
	}

	/// <summary>
	/// Before playing a new effect, this returns any finished particles in the shared list to the
	/// pool. The new pooled effect is placed in the world at the point on other's bounds closest to
	/// particle_marker. Only the latest effect is kept in particle for returnParticle to release.
	/// Nothing plays without a marker.
	/// </summary>
	private void PlayCollideParticle(string name, Collider other) {
		if (particleMarker) {
			if (parent.listParticles.Count > 0) {
				foreach (GameObject p in parent.listParticles) {
					ParticleSystem temp = p.GetComponent<ParticleSystem>();
					if (temp && !temp.IsAlive()) {
						FBPoolManager.instance.returnObjectToPool(p);
					}
				}
			}

			particle = FBPoolManager.instance.getPoolObject(name);

			if (particle) {
				particle.SetActive(true);
				particle.GetComponent<ParticleSystem>().Play();
				particle.transform.parent = getWorldTransform();
				particle.transform.position = other.ClosestPointOnBounds(particleMarker.position);
				parent.listParticles.Add(particle);
			}
		}
		else {
			FBUtils.log("Dont have particle marker");
		}
	}

	/// <summary>
	/// Same as the Collider overload, but the effect is placed at the first contact point.
	/// </summary>
	private void PlayCollideParticle(string name, Collision other) {
		if (particleMarker) {
			if (parent.listParticles.Count > 0) {
				foreach (GameObject p in parent.listParticles) {
					ParticleSystem temp = p.GetComponent<ParticleSystem>();
					if (temp && !temp.IsAlive()) {
						FBPoolManager.instance.returnObjectToPool(p);
					}
				}
			}

			ContactPoint contact = other.contacts[0];

			particle = FBPoolManager.instance.getPoolObject(name);

			if (particle) {
				particle.SetActive(true);
				particle.GetComponent<ParticleSystem>().Play();
				particle.transform.parent = getWorldTransform();
				particle.transform.position = contact.point;
				parent.listParticles.Add(particle);
			}
		}
		else {
			FBUtils.log("Dont have particle marker");
		}
	}

	/// <summary>
	/// Reuses the current particle if there is one and attaches it at the origin of parentTransform
	/// so it follows that object. The spinner uses this to pin its effect to the opponent's body.
	/// </summary>
	private void PlayCollideParticle(string name, Transform parentTransform) {
		if (particleMarker) {
			if (parent.listParticles.Count > 0) {
				foreach (GameObject p in parent.listParticles) {
					ParticleSystem temp = p.GetComponent<ParticleSystem>();
					if (temp && !temp.IsAlive()) {
						FBPoolManager.instance.returnObjectToPool(p);
					}
				}
			}
			if (!particle) {
				particle = FBPoolManager.instance.getPoolObject(name);
			}
			if (particle) {
				particle.SetActive(true);
				particle.GetComponent<ParticleSystem>().Play();
				particle.transform.parent = parentTransform;
				particle.transform.localPosition = Vector3.zero;
				parent.listParticles.Add(particle);
			}
		}
	}

	public void returnParticle() {
		if (particle) {
			FBPoolManager.instance.returnObjectToPool(particle);
			particle = null;
		}
	}
	
	/// <summary>
	/// Gives a flat XZ direction measured clockwise from +Z. For example, 90 gives (1, 0, 0). A
	/// local angle first adds this transform's yaw.
	/// </summary>
	public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal) {
		if (!angleIsGlobal) {
			angleInDegrees += transform.eulerAngles.y;
		}
		return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
	}

	/* body */

	private void initBody() {
		// The body owns the truck's Rigidbody. It starts with only the body's own mass, and the
		// other parts add theirs in their own init().
		rigidBody = FBUtils.addMissingComponent<Rigidbody>(gameObject);
		rigidBody.drag = itemData.getFieldValue("drag").floatValue;
		rigidBody.mass = mass;
		FBClassObject itemParam = getItemParam("BodyParam");
		bodyViewAngle = itemParam.getFieldValue("viewAngle").floatValue;
		bodyViewRadius = itemParam.getFieldValue("viewRadius").floatValue;
		groundClearance = itemParam.getFieldValue("groundClearance").floatValue;
		bodyUpdateInterval = itemParam.getFieldValue("updateInterval").floatValue;

		PhysicMaterial phys = null;
		MeshCollider mesh = GetComponentInChildren<MeshCollider>();
		if (mesh) {
			phys = mesh.material;
		}
		if (phys) {
			phys.bounciness = itemParam.getFieldValue("bounciness").floatValue;
			phys.dynamicFriction = phys.staticFriction = itemParam.getFieldValue("friction").floatValue;
			// With bounciness at 1 or more, Maximum keeps the other collider's lower bounciness
			// from damping the bounce.
			if (phys.bounciness >= 1)
				phys.bounceCombine = PhysicMaterialCombine.Maximum;
		}

		// Walls block line of sight in updateVisibleTarget.
		obstacleMask = LayerMask.GetMask("Wall");

		parent.isForward = true;

		sensorFront = FBUtils.findChildRecursively(transform, "marker_sensor_front");
		sensorFrontLeft = FBUtils.findChildRecursively(transform, "marker_sensor_front_left");
		sensorFrontRight = FBUtils.findChildRecursively(transform, "marker_sensor_front_right");
		sensorBack = FBUtils.findChildRecursively(transform, "marker_back");
		sensorLength = 3;

		radar = FBUtils.findChildRecursively(transform, "marker_radar");
	}

	private void updateBody() {
		// Steering indexes wheels 0 and 1, so the update is skipped until wheels have registered.
		if (parent.wheelColliders.Count == 0) {
			return;
		}

		//Radar
		radar.Rotate(0, Time.deltaTime * 36, 0);

		UpdateSensor();

		//Max velocity
		if (rigidBody.velocity.magnitude >= Config.instance.maxVelocity) {
			rigidBody.velocity = rigidBody.velocity * 0.8f;
		}

		timer -= Time.deltaTime;
		// The timer starts at 0, so the first update scans at once, and after that it scans every
		// bodyUpdateInterval seconds.
		if (timer <= 0) {
			timer = bodyUpdateInterval;
			updateVisibleTarget();
		}
		
		float steerAngle = 0;
		// if found target
		if (bodyVisibleTarget && parent.state == Truck.State.FIGHT) {
			Vector3 vecResult = (bodyVisibleTarget.position - transform.position);
			Vector3 forward = transform.forward;
			// The signed yaw to the target is clamped to ±bodySteerAngle, and each front wheel
			// closes 5·dt of the remaining gap per frame. For example, a target of 20°, wheels at
			// 0 and dt 0.02 gives 2°. This runs after UpdateSensor, so it adjusts the angle the
			// sensors set.
			steerAngle = Vector3.SignedAngle(forward,vecResult,transform.up);
			steerAngle = Mathf.Clamp(steerAngle,-bodySteerAngle,bodySteerAngle);
			
			// set steer
			for (int i = 0; i <= 1; i++) {
				parent.wheelColliders[i].steerAngle 
				= parent.wheelColliders[i].steerAngle
				+ (((steerAngle - parent.wheelColliders[i].steerAngle)) * Time.deltaTime * 5);
			}
		}

		AvoidFlipOver();
	}

	/// <summary>
	/// Casts up to five rays of sensorLength, and only Wall hits count. The front-left straight ray
	/// adds 1 and its angled ray adds 0.5; the right rays subtract the same. The center ray runs
	/// only when the mark is 0, giving ±1.5 from the wall normal, and the back ray replaces the
	/// mark. The front wheels then ease toward bodySteerAngle × mark; for example, a front-left
	/// straight hit with bodySteerAngle 30 gives 30°.
	/// </summary>
	private void UpdateSensor() {
		RaycastHit hit;
		bool _hitSomething = false;
		bool _forwardClose = false;
		bool _backClose = false;
		float _steerMark = 0.0f;
		if (Physics.Raycast(sensorFrontLeft.position, transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point);
			// Closeness is measured from the body's origin, not from the sensor, using the same 3
			// units as the ray length.
			if (Vector3.Distance(transform.position,hit.point) <= 3.0f) {
				_forwardClose = true;
			}
			_hitSomething = true;
			_steerMark += 1;
		}
		if (Physics.Raycast(sensorFrontLeft.position, Quaternion.AngleAxis(-bodyViewAngle/2, transform.up) * transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point,Color.blue);
			_hitSomething = true;
			_steerMark += 0.5f;
		}
		if (Physics.Raycast(sensorFrontRight.position, transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point);
			if (Vector3.Distance(transform.position,hit.point) <= 3.0f) {
				_forwardClose = true;
			}
			_hitSomething = true;
			_steerMark -= 1;
		}
		if (Physics.Raycast(sensorFrontRight.position, Quaternion.AngleAxis(bodyViewAngle/2, transform.up) * transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point,Color.blue);
			_hitSomething = true;
			_steerMark -= 0.5f;
		}

		if (_steerMark == 0 && Physics.Raycast(sensorFront.position, transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point,Color.red);
			if (Vector3.Distance(transform.position,hit.point) <= 3.0f) {
				_forwardClose = true;
			}
			_hitSomething = true;
			_steerMark = hit.normal.x < 0 ? -1.5f : 1.5f;
		}

		if (Physics.Raycast(sensorBack.position, -transform.forward, out hit, sensorLength)
			&& hit.transform.gameObject.layer == LayerMask.NameToLayer("Wall"))
		{
			Debug.DrawLine(transform.position, hit.point);
			if (Vector3.Distance(transform.position,hit.point) <= 3.0f) {
				_backClose = true;
			}
			_hitSomething = true;
			_steerMark = hit.normal.x > 0 ? -1.5f : 1.5f;
		}

		if (_hitSomething) {
			for (int i = 0; i <= 1; i++) {
				parent.wheelColliders[i].steerAngle = Mathf.Lerp(parent.wheelColliders[i].steerAngle, bodySteerAngle * _steerMark, Time.deltaTime * 10);
			}

			// updateWheel drives backward while isForward is true, so a wall close behind sets
			// isForward false to drive away from it. With walls close at both ends, the state is
			// left unchanged. When nothing is hit, the truck returns to FIGHT.
			if (_backClose && !_forwardClose) {
				parent.isForward = false;
				parent.state = Truck.State.CHANGEDIRECT;
			} else if (!_backClose && _forwardClose) {
				parent.isForward = true;
				parent.state = Truck.State.CHANGEDIRECT;
			} else if (_backClose && _forwardClose) {
				parent.isForward = true;
			}
		}
		else {
			parent.state = Truck.State.FIGHT;
		}
	}

	void AvoidFlipOver() {
		// Triggers when the body's up axis is within 60° of straight down. It stops the body and
		// eases it toward identity rotation by 10·dt per frame.
		if (Vector3.Dot(transform.up, -Vector3.up) >= 0.5) {
			rigidBody.velocity = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			transform.rotation = Quaternion.Lerp(transform.localRotation, rot, Time.deltaTime * 10);
		}
	}

	bool OnTriggerEnterBody(Collider other) {
		return false;
	}

	/// <summary>
	/// Hitting a wall reverses the planned drive direction and hands control to the CHANGEDIRECT
	/// branch of updateWheel.
	/// </summary>
	private void onCollisionEnterBody(Collision other) {
		GameObject obj = other.gameObject;
		if (obj.layer == LayerMask.NameToLayer("Wall")) {
			FBUtils.log("hit wall");
			parent.isForward = !parent.isForward;

			parent.state = Truck.State.CHANGEDIRECT;
		}
	}

	void toFightState() {
		parent.state = Truck.State.FIGHT;
	}

	void onCollisionExitBody(Collision other) {}

	/// <summary>
	/// Searches only the opponent's body layer; index ^ 1 maps 0 to 1 and 1 to 0. The first
	/// collider inside the front cone ends the search, and it becomes the target only if no wall
	/// blocks the line. Otherwise, the first one inside the radar cone is taken without a wall
	/// check.
	/// </summary>
	private void updateVisibleTarget() {
		bodyVisibleTarget = null;

		RaycastHit hit;
		// check if found another body
		Collider[] targetsInViewRadius = Physics.OverlapSphere(transform.position,
			bodyViewRadius,
			LayerMask.GetMask("BODY" + (parent.index ^ 1)));
		for(int i = 0;i < targetsInViewRadius.Length;i++) {
			Transform target = targetsInViewRadius[i].transform;
			Vector3 dirToTarget = (target.position - transform.position).normalized;
			// check if in field of view
			if (Vector3.Angle(transform.forward, dirToTarget) < bodyViewAngle / 2) {
				float distToTarget = Vector3.Distance(transform.position,target.position);

				if (!Physics.Raycast(transform.position,dirToTarget,distToTarget,obstacleMask)) {
					bodyVisibleTarget = target;
				}
				return;
			}
			else if (Vector3.Angle(radar.forward,dirToTarget) < bodyViewAngle / 2) {
				bodyVisibleTarget = target;
				return;
			}
		}
	}

	//wheel
	private void initWheel() {

		wheelCollider = GetComponentInChildren<WheelCollider>();

		// Scales the wheel mass by 0.5 / radius. For example, mass 20 with radius 0.25 gives 40.
		float mag = 0.5f / wheelCollider.radius;

		wheelCollider.mass = mass * mag;

		FBClassObject itemParam = getItemParam("WheelParam");
		// A non-zero wheelSpeed on the truck's data overrides the item's own speed.
		wheelSpeed = parent.data.wheelSpeed == 0 ? itemParam.getFieldValue("speed").floatValue : parent.data.wheelSpeed;

		// Writes into the body item, so the body must be initialised before the wheels.
		// Registration order decides which wheels count as front (the first two) and back.
		parent.bodyItem.bodySteerAngle = itemParam.getFieldValue("steerAngle").floatValue;
		parent.wheelColliders.Add(wheelCollider);
		if (parent.wheelColliders.Count > 2) {
			isBackWheel = true;
		}

		// fix rotation
		foreach(Transform transMesh in transform) {
			Quaternion transRot = transMesh.localRotation;
			if (transform.localPosition.z < 0) {
				transRot = Quaternion.Euler(transRot.eulerAngles.x,transRot.eulerAngles.y+180,transRot.eulerAngles.z);
			}
			transMesh.localRotation = transRot;
		}
	}

	/// <summary>
	/// In FIGHT, back wheels get full wheelSpeed and front wheels 0.2×, both scaled by 0.75 without
	/// a target. For example, wheelSpeed 100 with no target gives 75 and 15. In CHANGEDIRECT, all
	/// wheels get the same torque, negative when isForward, and the front wheels are straightened.
	/// Other states keep the last torque. The visual rotation then follows the collider's pose; its
	/// position is not applied.
	/// </summary>
	private void updateWheel() {
		if (parent.state == Truck.State.FIGHT) {
			if (isBackWheel) {
				wheelCollider.motorTorque = 1f * wheelSpeed * ((parent.bodyItem.bodyVisibleTarget != null) ? 1f : 0.75f);
			}
			else {
				wheelCollider.motorTorque = 0.2f * wheelSpeed * ((parent.bodyItem.bodyVisibleTarget != null) ? 1f : 0.75f);
			}
		}
		else if (parent.state == Truck.State.CHANGEDIRECT) {
			if (parent.index == 0) {
				FBUtils.log("is forward " + parent.isForward);
			}
			float mul = parent.isForward ? -1f : 1f;
			if (isBackWheel) {
				wheelCollider.motorTorque = mul * wheelSpeed * ((parent.bodyItem.bodyVisibleTarget != null) ? 1f : 0.75f);
			}
			else {
				wheelCollider.steerAngle = 0;
				wheelCollider.motorTorque = mul * wheelSpeed * ((parent.bodyItem.bodyVisibleTarget != null) ? 1f : 0.75f);
			}
		}

		Vector3 pos;
		Quaternion rot;
		wheelCollider.GetWorldPose(out pos, out rot);
		transform.rotation = rot;
	}
	//end wheel

	//bulb
	private void initBulb() {
		// isUsed allows one hit, until ResetBulb runs interval seconds later.
		animator.SetBool("readyToUse", true);
		animator.SetBool("isCollide", false);
		isUsed = false;
		initParticle();
	}

	private void updateBulb() {}

	/// <summary>
	/// obj is the part that touched the bulb. On a hit, the hit truck's body is pushed away from
	/// the bulb with an impulse of force.
	/// </summary>
	void onCollisionEnterBulb(GameObject obj, Collider other) {
		if (!isUsed && checkHitOpponent(obj)) {
			animator.SetBool("isCollide", true);
			animator.SetBool("readyToUse", false);
			Invoke("ResetBulb",interval);
			isUsed = true;
			TruckItem receivedBody = obj.GetComponentInParent<TruckItem>().parent.bodyItem;
			Vector3 vec = (receivedBody.transform.position - transform.position).normalized;
			receivedBody.rigidBody.AddForce(vec * force, ForceMode.Impulse);
			PlayCollideParticle("effect_electric_explosion", other);
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Weapon_Electric_Zap_Attack_n_Impact", gameObject);
		}
	}

	void onCollisionExitBulb(GameObject obj) {
		// Ends the effect only when a non-BODY object leaves while the bulb is in use.
		if (!LayerMask.LayerToName(obj.layer).StartsWith("BODY") && isUsed) {
			returnParticle();
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Weapon_Electric_Zap_Idle", gameObject);
		}
	}

	void ResetBulb() {
		animator.SetBool("isCollide", false);
		animator.SetBool("readyToUse", true);
		isUsed = false;
	}
	//end bulb

	//shit
	private void initShit() {
		initParticle();
	}

	private void updateShit() {
		// Uses an Animator on this object itself, not the one found in init().
		GetComponent<Animator>().Play("anim_weapon_part_03_active");
	}

	void onCollisionEnterShit(GameObject obj, Collider other) {
		// Has no cooldown: each BODY-layer collider that enters deals atk.
		if (checkHitOpponent(obj)) {
			PlayCollideParticle("effect_collision", other);
		}
	}

	void onCollisionExitShit(GameObject obj) {
		if (!LayerMask.LayerToName(obj.layer).StartsWith("BODY")) {
			returnParticle();
		}
	}
	//end shit

	//gun
	private void initGun() {
		//init bullet data
		string bulletId = itemData.getFieldValue("itemId").stringValue + "_bullet";
		// The pool key and the bullet's data both come from this id, for example
		// "weapon_part_04_bullet" for the can.
		gunBulletData = FBGameData.instance.getClassData("Item").getObject("itemId", new FBValue(bulletId, false));

		gunBulletMarker = FBUtils.findChildRecursively(transform, "bullet_marker").gameObject;

		if (type == Type.WEAPON_CRAYON) {
			animator.Play("anim_weapon_part_06_idle");
		}
		else if (type == Type.WEAPON_CAN) {
			animator.Play("anim_weapon_part_04_idle");
		}
	}

	/// <summary>
	/// Counts time up and fires once it reaches interval. If the pool returns no bullet, the timer
	/// is not reset, so firing is retried on the next frame. Each attempt also turns the gun by
	/// param1 degrees of yaw, so the aim sweeps around.
	/// </summary>
	private void updateGun() {
		timer += Time.deltaTime;
		if (!AnimatorIsPlaying("anim_weapon_part_06_active_play") 
			&& !AnimatorIsPlaying("anim_weapon_part_04_active_play")) {

			if (type == Type.WEAPON_CRAYON) {
				animator.Play("anim_weapon_part_06_idle");
			}
			else if (type == Type.WEAPON_CAN) {
				animator.Play("anim_weapon_part_04_idle");
			}
		}

		if (timer >= interval) {
			if (type == Type.WEAPON_CRAYON) {
				animator.Play("anim_weapon_part_06_active_play");
			}
			else if (type == Type.WEAPON_CAN) {
				animator.Play("anim_weapon_part_04_active_play");
			}

			GameObject bullet = FBPoolManager.instance.getPoolObject(gunBulletData.getFieldValue("itemId").stringValue);

			if (bullet) {
				// The bullet is reparented to the world before init(), so init() does not add its
				// mass to the body. atk is copied after init() because init() loads the bullet's
				// own stats.
				bullet.transform.parent = getWorldTransform();
				bullet.transform.position = gunBulletMarker.transform.position;
				bullet.transform.rotation = gunBulletMarker.transform.rotation;
				bullet.SetActive(true);
				//auto add script in bullet
				TruckItem item = FBUtils.addMissingComponent<TruckItem>(bullet);
				item.itemData = gunBulletData;
				item.parent = parent;
				item.init();

				item.atk = atk;

				item.rigidBody.velocity = Vector3.zero;
				item.rigidBody.AddForce(bullet.transform.forward * force, ForceMode.Impulse);
				// This is the squared speed an impulse of force gives a resting body of that mass.
				// For example, force 10 and mass 2 give a speed of 5, stored as 25.
				item.forceMagnitude = (force / item.rigidBody.mass) * (force / item.rigidBody.mass);
				timer = 0;
				if (type == Type.WEAPON_CRAYON) {
					if (Config.instance.isPlayingSfx)
						FBSoundManagerWwise.instance.playEvent("Weapon_Crayon_Active", gameObject);
				}
				else if (type == Type.WEAPON_CAN) {
					if (Config.instance.isPlayingSfx)
						FBSoundManagerWwise.instance.playEvent("Weapon_Essential_Oil_Bottle_Active", gameObject);
				}
			}

			if (type == Type.WEAPON_CRAYON) {
				transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + param1, 0);
			}
			else if (type == Type.WEAPON_CAN) {
				transform.localRotation = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + param1, 0);
			}
		}
	}

	private void initBullet() {

		rigidBody = FBUtils.addMissingComponent<Rigidbody>(gameObject);
		rigidBody.mass = mass;

		// Can bullets keep their rotation fixed and bounce fully with no friction. Their hit count
		// comes from the bullet's own param1.
		if (type == Type.WEAPON_CAN_BULLET) {
			rigidBody.freezeRotation = true;

			bulletHitCount = Mathf.RoundToInt(param1);
			
			PhysicMaterial phys = null;
			MeshCollider mesh = GetComponentInChildren<MeshCollider>();
			if (mesh) {
				phys = mesh.material;
			}
			if (phys) {
				phys.bounciness = 1;
				phys.bounceCombine = PhysicMaterialCombine.Maximum;
				phys.staticFriction = phys.dynamicFriction = 0;
			}
		}

		forceMagnitude = rigidBody.velocity.sqrMagnitude;

		// Reset here so that a pooled bullet gets a fresh lifetime each time it is reused.
		timer = 0f;

		initParticle();
	}

	private void updateBullet() {
		timer += Time.deltaTime;
		// A crayon bullet lives 3 seconds and a can bullet 20.
		float time = type == Type.WEAPON_CRAYON_BULLET ? 3 : 20;
		if (timer > time) {
			FBPoolManager.instance.returnObjectToPool(gameObject);
			return;
		}

		//speed bullet
		if (type == Type.WEAPON_CAN_BULLET) {
			// Once the speed falls to about 71% of launch speed (half the squared speed), velocity
			// is multiplied by 1.8.
			if (rigidBody.velocity.sqrMagnitude <= forceMagnitude / 2) {
				rigidBody.velocity *= 1.8f;
			}
		}
	}

	private void onCollisionEnterBullet (Collision other) {
		GameObject obj = other.gameObject;

		if (type == Type.WEAPON_CAN_BULLET) {
			// Every collision uses up a bounce. Reaching 0 returns the bullet to the pool, but the
			// rest of this call still runs.
			bulletHitCount--;
			if (bulletHitCount <= 0) {
				FBPoolManager.instance.returnObjectToPool(gameObject);
			}

			if (checkHitOpponent(obj)) {
				if (Config.instance.isPlayingSfx)
					FBSoundManagerWwise.instance.playEvent("Weapon_Essential_Oil_Bottle_Impact", gameObject);

				PlayCollideParticle("effect_small_explosion_prefab", other);

				Vector3 vec = (other.transform.position - transform.position).normalized;
				parent.opponent.bodyItem.rigidBody.AddForce(vec * force, ForceMode.Impulse);

				FBPoolManager.instance.returnObjectToPool(gameObject);
			}
			else if (other.gameObject.layer == LayerMask.NameToLayer("Wall")) {
				// On a wall, velocity is set to the collision's relative velocity.
				rigidBody.velocity = other.relativeVelocity;
			}
		}
		else
		if (type == Type.WEAPON_CRAYON_BULLET) {
			if (checkHitOpponent(obj)) {
				PlayCollideParticle("effect_crayon_explosion", other);

				parent.opponent.bodyItem.rigidBody.AddExplosionForce(force, transform.position, radius, upForce, ForceMode.Impulse);

				FBPoolManager.instance.returnObjectToPool(gameObject);

				if (Config.instance.isPlayingSfx)
					FBSoundManagerWwise.instance.playEvent("Weapon_Crayon_Impact", gameObject);
			}
			else {
				// On a miss, the crayon bullet still deals splash damage when the opponent body's
				// origin is within param1. Otherwise, it stays in play until its lifetime ends.
				var closestPoint = parent.opponent.bodyItem.transform.position;
				Debug.DrawLine(transform.position, closestPoint, Color.yellow);
				float distance = Vector3.Distance(transform.position, closestPoint);
				if (distance <= param1) {
					parent.opponent.updateHp(-atk);
					PlayCollideParticle("effect_crayon_explosion", other);
					parent.opponent.bodyItem.rigidBody.AddExplosionForce(force, transform.position, radius, upForce, ForceMode.Impulse);

					if (Config.instance.isPlayingSfx)
						FBSoundManagerWwise.instance.playEvent("Weapon_Crayon_Impact", gameObject);
					FBPoolManager.instance.returnObjectToPool(gameObject);
				}
				else {
					if (Config.instance.isPlayingSfx)
						FBSoundManagerWwise.instance.playEvent("Weapon_Crayon_DeImpact", gameObject);
				}
			}
		}
	}

	private void onCollisionExitBullet(Collision other) {
	}
	//end bullet

	//spinner
	private void initSpinner() {
		spinnerHitOpponent = false;
		animator.Play("anim_weapon_part_05_active_play");
		initParticle();
	}

	private void updateSpinner() {
		// Deals atk per second while the flag is set and the bodies are within 2 units. For
		// example, atk 10 at dt 0.02 removes 0.2 HP per frame.
		if (spinnerHitOpponent && Vector3.Distance(parent.bodyItem.transform.position, parent.opponent.bodyItem.transform.position) <= 2) {
			parent.opponent.updateHp(-atk * Time.deltaTime);
		}
	}

	void onCollisionEnterSpinner(GameObject obj, Collider other) {
		if (LayerMask.LayerToName(obj.layer).StartsWith("BODY")) {
			PlayCollideParticle("effect_spinner", parent.opponent.bodyItem.transform);
			spinnerHitOpponent = true;
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Weapon_Spinner_Impact", gameObject);
		}
	}

	/// <summary>
	/// Called on the spinner with the overlapping object. The flag is cleared when that object is
	/// not on a BODY layer or the bodies are more than 2 units apart.
	/// </summary>
	void onCollisionStaySpinner(GameObject obj, Collider other) {
		if (LayerMask.LayerToName(obj.layer).StartsWith("BODY")
			&& Vector3.Distance(parent.bodyItem.transform.position, parent.opponent.bodyItem.transform.position) <= 2) {
			PlayCollideParticle("effect_spinner", parent.opponent.bodyItem.transform);
			spinnerHitOpponent = true;
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Weapon_Spinner_Impact", gameObject);
		}
		else {
			spinnerHitOpponent = false;
		}
	}

	void onCollisionExitSpinner(GameObject obj) {
		// Any exit clears the flag and releases the effect.
		spinnerHitOpponent = false;
		if (LayerMask.LayerToName(obj.layer).StartsWith("BODY")) {
			spinnerHitOpponent = false;
		}
		if (Config.instance.isPlayingSfx)
			FBSoundManagerWwise.instance.playEvent("Weapon_Spinner_Idle", gameObject);
		returnParticle();
	}
	//end spinner

	//booster
	private void initBooster() {
		animator.Play("anim_gadget_part_01_idle");
		animator.speed = 3;
		boosterParentRigidBody = parent.getItemByType(Type.BODY).rigidBody;
		// Here particle holds a child effect of the booster, not a pooled one.
		particle = FBUtils.findChildRecursively(transform, "effect_fire_with_smoke").gameObject;
		timer = 0;
	}

	private void updateBooster() {
		// Fires on a click when the animation has finished and the cooldown is at 0. The body is
		// flattened to its yaw, and its rotation is frozen so that the off-center push cannot tip
		// it. The push is a velocity change at the booster's position along its forward axis.
		if (isAnimationFinished() && isAction() 
			&& cooldownTimer <= 0) 
		{
			animator.Play("anim_gadget_part_01_active");
			Quaternion rot = Quaternion.Euler(0, parent.bodyItem.transform.rotation.eulerAngles.y, 0);
			parent.bodyItem.transform.rotation = rot;
			parent.bodyItem.rigidBody.freezeRotation = true;
			boosterParentRigidBody.AddForceAtPosition(transform.forward * force, transform.position, ForceMode.VelocityChange);
			cooldownTimer = cooldownInterval;
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Gadget_Booster_Active", gameObject);
		}

		// The freeze is released on the first frame the active animation is no longer playing.
		if (!AnimatorIsPlaying("anim_gadget_part_01_active")) {
			parent.bodyItem.rigidBody.freezeRotation = false;
		}
	}
	//end booster

	//balloon
	private void initBalloon() {
		animator.Play(parent.state == Truck.State.START ? "anim_gadget_part_02_idle" : "anim_gadget_part_02_idle_battle");
		timer = 0;
	}

	/// <summary>
	/// timer is a phase: 0 is ready, 1 means a click was taken and the active_play state is
	/// awaited, and 2 means airborne. The phase goes back to 0 when any wheel touches ground.
	/// </summary>
	private void updateBalloon() {
		Rigidbody bodyRigid = parent.bodyItem.rigidBody;
		
		if (isAction() && isGrounded() && timer == 0 
			&& cooldownTimer <= 0) 
		{
			timer = 1;
			cooldownTimer = cooldownInterval;
			animator.Play("anim_gadget_part_02_active");
			parent.bodyItem.transform.rotation = Quaternion.Euler(0, parent.bodyItem.transform.rotation.eulerAngles.y, 0);
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Gadget_Balloon_Active", gameObject);
		}

		if (animator.GetCurrentAnimatorStateInfo(0).IsName("anim_gadget_part_02_active_play") 
				&& timer == 1) {
			// The launch zeroes velocity so every jump reaches the same height.
			bodyRigid.velocity = Vector3.zero;
			bodyRigid.AddForce(Vector3.up * force, ForceMode.VelocityChange);
			timer = 2;
			parent.bodyItem.transform.rotation = Quaternion.Euler(0, parent.bodyItem.transform.rotation.eulerAngles.y, 0);

			Vector3 enemyPos = new Vector3(parent.opponent.transform.position.x, 
				parent.bodyItem.transform.position.y, 
				parent.opponent.transform.position.z);
			Vector3 forward = enemyPos - parent.bodyItem.transform.position;
			// LookRotation of -forward turns the body's forward away from the opponent. The slerp
			// runs only on this one frame, by dt.
			Quaternion rotation = Quaternion.LookRotation(-forward, Vector3.up);
			parent.bodyItem.transform.rotation = Quaternion.Slerp(
				parent.bodyItem.transform.rotation, 
				rotation, 
				Time.deltaTime
			);

			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Gadget_Balloon_Impact", gameObject);
		}

		if (timer >= 2 && isGrounded()) {
			timer = 0;
			bodyRigid.freezeRotation = false;
			parent.bodyItem.transform.rotation = Quaternion.Euler(0, parent.bodyItem.transform.rotation.eulerAngles.y, 0);
		}
	}
	//end balloon

	//painter
	private void initPainter() {
		animator.Play("anim_weapon_part_02_idle");
		timer = 0;
		initParticle();
	}

	/// <summary>
	/// Swings every interval seconds at animation speed 2. The idle sound starts only when the
	/// sound manager reports nothing active on this object.
	/// </summary>
	private void updatePainter() {
		timer += Time.deltaTime;

		if (!AnimatorIsPlaying("anim_weapon_part_02_active_play")) {
			animator.Play("anim_weapon_part_02_idle");
			//tune up/down on idle
			if (!FBSoundManagerWwise.instance.isObjectActive(gameObject) && Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Weapon_Hammer_Smash_Active", gameObject);
		}
		if (timer >= interval) {
			animator.Play("anim_weapon_part_02_active_play");
			animator.speed = 2;
			timer = 0;
		}
	}

	void onCollisionEnterPainter(GameObject obj, Collider other) {
		// The particle and sound play on any collider that enters, but damage applies only to BODY
		// layers.
		checkHitOpponent(obj);
		PlayCollideParticle("effect_hammer", other);
		if (Config.instance.isPlayingSfx)
			FBSoundManagerWwise.instance.playEvent("Weapon_Hammer_Smash_Impact", gameObject);
	}

	void onCollisionExitPainter() {
		returnParticle();
	}
	//end painter

	//punch
	private void initPunch() {
		animator.Play("anim_gadget_part_03_dead");
	}

	/// <summary>
	/// Fires on a click when the animation has finished and the cooldown is at 0. The hit itself is
	/// checked when the body forwards a contact to onCollisionEnterPunch.
	/// </summary>
	private void updatePunch() {
		if (isAnimationFinished() && isAction() 
			&& cooldownTimer <= 0) 
		{
			animator.Play("anim_gadget_part_03_active_play");
			cooldownTimer = cooldownInterval;
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Gadget_Puncher_Active", gameObject);
		}
	}

	void onCollisionEnterPunch(GameObject obj) {
		// A contact counts only while the active_play state is current. It knocks the opponent's
		// body away from the punch.
		if (animator.GetCurrentAnimatorStateInfo(0).IsName("anim_gadget_part_03_active_play")
				&& checkHitOpponent(obj)) {
			Vector3 vec = (obj.transform.position - transform.position).normalized;
			parent.opponent.bodyItem.rigidBody.AddForce(vec * force, ForceMode.Impulse);
			if (Config.instance.isPlayingSfx)
				FBSoundManagerWwise.instance.playEvent("Gadget_Puncher_Impact", gameObject);
		}
	}
	//end punch
}
