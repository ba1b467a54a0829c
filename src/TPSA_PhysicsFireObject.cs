/*
 * Turns a physics projectile into a one-shot area blast. On the first collision with a collider
 * whose layer is in CheckLayer, it gathers every collider within DamageRange, spawns the impact
 * effect and sound, then damages and pushes each one before destroying itself.
 */
using UnityEngine;

public class TPSA_PhysicsFireObject : MonoBehaviour {
	public Transform selfTransform;
	public Rigidbody SelfRigidBody;
	public TPSA_Damage DamageInformation;
	public float DamageRange = 50f;
	public AudioClip ImpactAudio;
	public GameObject ImpactPrefab;
	public LayerMask CheckLayer;
	private bool impactStarted;
	// Use this for initialization
	void Start () {
		selfTransform = transform;
		SelfRigidBody = GetComponent<Rigidbody> ();
	}
	void OnCollisionEnter(Collision collision) {
		if (impactStarted == false) {
			int objLayer = collision.collider.gameObject.layer;
			// Tests the collider's layer bit in the mask: layer 8 gives 1 << 8 = 256, so the hit
			// counts only when bit 256 is set in CheckLayer.
			if ((CheckLayer.value & (1 << objLayer)) == (1 << objLayer)) {
				impactStarted = true;
				impactReaction ();
			}
		}
	}
	public void impactReaction() {
		Collider[] cols = Physics.OverlapSphere (selfTransform.position, DamageRange);
		if (ImpactPrefab != null) {
			Instantiate (ImpactPrefab, selfTransform.position, selfTransform.rotation);
			Destroy (gameObject, 6f);
		}
		if (ImpactAudio != null) {
			TPSA_Utils.PlaySoundAtPosition (ImpactAudio, selfTransform.position, 1f,null, DamageRange);
		}
		SelfRigidBody.isKinematic = true;

		foreach (Collider col in cols) {
			print (col.transform.name);
			if (col.GetComponent <ApplyDamage> ()) {
				col.GetComponent <ApplyDamage>().CreateDamage (DamageInformation);
			}else if(col.CompareTag("MyPlayer"))
			{
				col.SendMessage ("ReceiveDamage",DamageInformation);
			}
			Rigidbody rb = col.GetComponent<Rigidbody> ();
			if (rb == null)
				continue;
			// VelocityChange ignores each body's mass, so DamageInformation.Power gives light and
			// heavy bodies the same push, weakening with distance out to DamageRange.
			rb.AddExplosionForce (DamageInformation.Power , selfTransform.position , DamageRange , 0 , ForceMode.VelocityChange);
			rb = null;
		}
		Destroy (gameObject);
	}
}
