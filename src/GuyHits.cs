/*
 * Handles the guy's hits and level exit. Yellow walls and spider enemies knock it back along the
 * axis facing away from the contact, a nearby saw triggers a saw jump at most every 0.5 s, the
 * finish trigger ends the level, and a ray_kill trigger drains all energy. At zero energy
 * DestroyGuy removes the lines, locks pause, spawns explosion and parts, prepares an interstitial
 * advert and destroys the guy.
 */
using UnityEngine;
using Quantized.Game;
using Quantized.Game.Adverts;
using Quantized.Game.Singleton;

public class GuyHits : MonoBehaviour {

	public static readonly int MAX_ENERGY=4;
	
	public GameObject explose;
	public GameObject explodeParts;
	public GameObject sparks;

	public CameraShake cShake;

	public int energy=MAX_ENERGY;

	public GameObject hitSaw;

	private float sawColli=0;

	public void OnCollisionEnter(Collision c){

		string tag=c.gameObject.tag;

		bool mustHit=false;
		if( tag==Tags.guy_hand 
		   || tag==Tags.bullet){
			return;
		}
		Vector3 direction=Vector3.zero;
		Vector3 forceDirect=Vector3.zero;

		if(tag==Tags.yello_wall 
		   || tag==Tags.enemy_spider){
			direction = (c.contacts[0].point - transform.position).normalized;
			forceDirect = FindForceDirection(direction);
			mustHit=true;
		}

    
		// Collisions do not lower energy; once energy is zero or below, any collision except hands
		// and bullets explodes the guy.
		if( energy<=0 && (gameObject!=null)){
			DestroyGuy(c.contacts[0].point,direction);
		} else {
			if(mustHit){
				rigidbody.AddForce(forceDirect*10,ForceMode.VelocityChange);
				GameObject spark=Instantiate(sparks,
				                             c.contacts[0].point,
				                             Quaternion.identity) as GameObject;
				spark.SetActive(true);
				Destroy(spark,2);
			} 
		}
	}

	public void OnTriggerEnter(Collider c){
		if(c.tag==Tags.finish_level){
			SendMessage("DestroyCathPoints");
			// Destroy takes effect at the end of the frame, so transform.position is still
			// readable for GoNextLevel.
			Destroy(gameObject);
			GameObject.FindWithTag(Tags.guy_config).SendMessage("GoNextLevel",transform.position);

			GameObject t=GameObject.FindWithTag(Tags.time_stat);
			if(t!=null){
				t.SendMessage("StopCount");
			}
			
			GameObject.FindWithTag(Tags.pause).SendMessage("LockPause");
		} else if(c.tag==Tags.ray_kill){
			takeAllEnery();
		}
	}

	/// <summary>
	/// Returns the opposite of the axis with the strictly smallest angle; (-1,0.2,0) is nearest
	/// left, so the push is right. Ties and a zero vector fall back to up.
	/// </summary>
	public static Vector3 FindForceDirection(Vector3 relative){
		float a=Vector3.Angle(relative,Vector3.up);
		float b=Vector3.Angle(relative,Vector3.left);
		float c=Vector3.Angle(relative,Vector3.right);
		float d=Vector3.Angle(relative,Vector3.down);

		if(b<a &&
		   b<c &&
		   b<d){
			return Vector3.right;
		}

		if(c<b &&
		   c<a &&
		   c<d){
			return Vector3.left;
		}

		if(a<b &&
		   a<c &&
		   a<d){
			return Vector3.down;
		}

		return Vector3.up;
	}

	public void FixedUpdate (){
		Vector3 dir = Vector3.zero;	

		CapsuleCollider collider=base.collider as CapsuleCollider;
		if(collider!=null && sawColli<=0){
			// The saw probe uses 1.5 times the capsule radius and runs only after the cooldown
			// expires.
			Collider[] colliders= Physics.OverlapSphere(transform.position,collider.radius*1.5f);
			int num=colliders.Length;
			for(int i=0;i<num;++i){
				if(colliders[i]!=null && colliders[i].tag==Tags.saw){
					if( energy<=0 && (gameObject!=null)){
						DestroyGuy(transform.position,dir);
					} 
					GetComponent<Guy>().MakeJump(hitSaw);
					sawColli=0.5f;
					break;
				}
			}
		}

		if(sawColli>0){
			sawColli-=Time.deltaTime;
		}

	}

	public void HitForce(Vector3 v,int energy){
		rigidbody.AddForce(v*10,ForceMode.VelocityChange);
		GameObject spark=Instantiate(sparks,
		                             transform.position,
		                             Quaternion.identity) as GameObject;
		spark.SetActive(true);
		Destroy(spark,2);
	}

	private void DestroyGuy(Vector3 p,Vector3 direction){
		SendMessage("DestroyCathPoints");
		GameObject.FindWithTag(Tags.pause).SendMessage("LockPause");
		GameObject explodes=Instantiate(explose,
		                                transform.position+Vector3.back*1,
		                                transform.rotation) as GameObject;
		explodes.SetActive(true);
		Destroy(explodes,2);
		
		GameObject parts=new GameObject("parts [instance]",
		                                typeof(GuyParts));
		parts.transform.position=transform.position;
		parts.transform.rotation=transform.rotation;
		GuyParts p_parts=parts.GetComponent<GuyParts>();
		// The parts start half a unit back from p along direction; a zero direction leaves them at
		// p.
		p_parts.positionOfExplodeParts=(p-direction*0.5f);
		p_parts.explodeParts=explodeParts;
		SingleDontDestroy<AdvertAdmob>.instance.PrepareToShowInterstitial();
		Destroy(parts,3.0f);

		Destroy(gameObject);

		if(cShake!=null){
			cShake.Shake();
		}
	}
	
	public void addEnergy(int i){
		energy+=i;
		// Energy is capped at MAX_ENERGY: 3 plus 2 gives 4.
		if(energy>MAX_ENERGY){
			energy=MAX_ENERGY;
		}
	}
	
	public void SparkHit(){

	}

	public void takeAllEnery(){
		TakeEnery(energy);
	}

	public void TakeEnery(int val=1){

		// At zero energy or below the guy has already exploded, so further hits are ignored.
		if (energy <= 0) {
			return;
		}

		// Energy 1 with val 1 gives 0, which explodes the guy with an upward direction.
		energy-=val;
		if( energy<=0 && (gameObject!=null)){
			DestroyGuy(transform.position,Vector3.up);
		}
	}
	
}
