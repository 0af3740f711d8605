/*
 * Spawns particle and projectile effects at places given in screen coordinates, converting each
 * through a camera found by tag and flattening it onto the y = 0 plane. The projectile coroutines
 * create a ball and move it with iTween along a two-point path bent sideways through a midpoint,
 * polling it each frame. Depending on the coroutine, a hit effect appears once the ball nears its
 * target, and the ball is destroyed after iTween's completion callback bumps a counter. One-shot
 * particles go to ParticleWatcher, which destroys them once they stop emitting. The effect camera
 * is cached in a field on first use and reused afterwards.
 */
using UnityEngine;
using System.Collections;

public class MagicEffectSpawner : Singleton<MagicEffectSpawner> {
	
	/// <summary>
	/// Selects the follow-up particle spawned at the target after the hit delay; each value but
	/// CAST also plays a matching sound.
	/// </summary>
	public enum EFFECT_TYPE{
		CAST,
		FIRE,
		ICE,
		WIND,
	}

	[SerializeField]
	private GameObject effectMagicBall_P2R_Prefab;
	[SerializeField]
	private GameObject effectMagicBall_R2P_Prefab;
	[SerializeField]
	private GameObject effectMagicBall_Score_Prefab;
	[SerializeField]
	private GameObject effectHitPrefab;
	[SerializeField]
	private GameObject effectMagicCastPrefab;
	[SerializeField]
	private GameObject effectMagicFirePrefab;
	[SerializeField]
	private GameObject effectMagicIcePrefab;
	[SerializeField]
	private GameObject effectMagicWindPrefab;
	[SerializeField]
	private GameObject effectStarAnimePrefab;
	[SerializeField]
	private GameObject effectKemuriPrefab;

	[SerializeField]
	private GameObject effectBombPrefab;

	/// <summary>
	/// Filled lazily from the object tagged "MagicEffectCamera" by whichever spawning method runs
	/// first.
	/// </summary>
	private Camera effectCam;
	private Camera uiCam;

	private Transform cacheTrans;

	/// <summary>
	/// Passed to iTween as "speed", so flight time grows with path length rather than being fixed.
	/// </summary>
	public float ballMovingSpeed = 40.0f;
	/// <summary>
	/// Fraction of the straight start-to-end offset at which the curve's midpoint sits.
	/// </summary>
	public float ballCurveDistance = 0.3f;
	/// <summary>
	/// Scale of the sideways push of the midpoint, applied to the start-to-end offset rotated a
	/// quarter turn about the y axis.
	/// </summary>
	public float ballCurveAmp = 0.3f;
	/// <summary>
	/// Ratio of remaining straight-line distance to total path length below which the hit effect
	/// spawns, so 0.5 means halfway in a straight line.
	/// </summary>
	public float preHitEmitDistance = 0.5f;
	public iTween.EaseType ballEaseType = iTween.EaseType.easeInCubic;
	/// <summary>
	/// Seconds between the ball's arrival and the spawning of the typed magic effect.
	/// </summary>
	public float magicDelayTime = 1.8f;


	/// <summary>
	/// Counterparts of the ball settings, used by the score and attack flights.
	/// </summary>
	public float scoreBallMovingSpeed = 80.0f;
	public float scoreBallCurveDistance = 0.3f;
	public float scoreBallCurveAmp = 0.3f;
	public iTween.EaseType scoreBallEaseType = iTween.EaseType.easeInCubic;

	/// <summary>
	/// Runs the Singleton base setup first, then caches this component's transform.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		cacheTrans = transform;
	}

	/// <summary>
	/// Spawns the star particle at the screen point's world position; ScreenToWorldPoint takes
	/// depth from the point's z before y is zeroed.
	/// </summary>
	public void Effect_Add( Vector3 srcScreenPoint){
		GameObject particle = Instantiate( effectStarAnimePrefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 pos = effectCam.ScreenToWorldPoint( srcScreenPoint );
		pos.y = 0.0f;
		particle.transform.position = pos;
		StartCoroutine(ParticleWatcher( particle.GetComponent<ParticleSystem>()));

	}
	/// <summary>
	/// Same flow as Effect_Add with the other prefab.
	/// </summary>
	public void Effect_Remove( Vector3 srcScreenPoint){
		GameObject particle = Instantiate( effectKemuriPrefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 pos = effectCam.ScreenToWorldPoint( srcScreenPoint );
		pos.y = 0.0f;
		particle.transform.position = pos;
		StartCoroutine(ParticleWatcher( particle.GetComponent<ParticleSystem>()));

	}

	/// <summary>
	/// Returns at once; onhit and oncomplete fire later from the coroutine, across several frames.
	/// </summary>
	public void Effect_P2R(Vector3 srcScreenPoint ,Vector3 targetScreenPoint , EFFECT_TYPE effectType , System.Action onhit = null , System.Action oncomplete = null)
	{
		StartCoroutine( IE_Effect_P2R( srcScreenPoint , targetScreenPoint , effectType , onhit , oncomplete  ) );
	}

	IEnumerator IE_Effect_P2R(Vector3 srcScreenPoint ,Vector3 targetScreenPoint , EFFECT_TYPE effectType , System.Action onhit , System.Action oncomplete)
	{
		GameObject magicBall = Instantiate( effectMagicBall_P2R_Prefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 startPosition = effectCam.ScreenToWorldPoint(srcScreenPoint);
		Vector3 endPosition = effectCam.ScreenToWorldPoint(targetScreenPoint);
		startPosition.y = 0.0f;
		endPosition.y = 0.0f;
		Vector3 delta = endPosition - startPosition;
		// Worked example: start (0,0,0), end (10,0,0), distance 0.3, amp 0.3 gives delta (10,0,0),
		// rotated to (0,0,-10), so the midpoint is (3,0,-3).
		Vector3 midPosition = startPosition + ballCurveDistance * delta + ballCurveAmp * (Quaternion.Euler(Vector3.up * 90.0f) * delta);
		Vector3[] path = { midPosition, endPosition };

		// Captured by the completion lambda below, which increments it; the loops that follow wait
		// on it to see the tween end.
		int seq = 0;

		magicBall.transform.position = startPosition;
		iTween.MoveTo(magicBall, iTween.Hash(
			"path", path,
			"speed", ballMovingSpeed,
			"easetype", ballEaseType,
			"oncomplete", (System.Action<Vector3>)((v)=>seq++)
		));
		App.Sound.PlaySE("MAGIC_BALL");

		while(true)
		{
			float dBall = (endPosition - magicBall.transform.position).magnitude;
			float dPath = (endPosition - startPosition).magnitude;
			// With a path 10 units long and a ratio of 0.5, this breaks once the ball is under 5
			// units from the end point.
			if( dBall / dPath < preHitEmitDistance )
				break;
			yield return new WaitForEndOfFrame();
		}

		// The hit effect appears ahead of the ball's arrival, so it is already playing when the
		// ball lands.
		GameObject effectHit = Instantiate( effectHitPrefab ) as GameObject;
		effectHit.transform.position = endPosition;

		// Destroying the ball before the tween reports completion would cut its flight short.
		while(seq < 1)
			yield return new WaitForEndOfFrame();

		Destroy( magicBall );
		// onhit runs after the ball is removed and before the delay, so callers react at the
		// moment of impact.
		if( onhit != null)
			onhit();
		App.Sound.PlaySE("MAGIC_HIT");
		yield return new WaitForSeconds( magicDelayTime );

		GameObject effectMagic = null;
		// A value outside the four cases leaves effectMagic null, so no watcher starts.
		switch(effectType)
		{
		case EFFECT_TYPE.CAST:
			effectMagic = Instantiate( effectMagicCastPrefab ) as GameObject;
			effectMagic.transform.position = endPosition;
			break;
		case EFFECT_TYPE.FIRE:
			effectMagic = Instantiate( effectMagicFirePrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_FIRE");
			break;
		case EFFECT_TYPE.ICE:
			effectMagic = Instantiate( effectMagicIcePrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_ICE");
			break;
		case EFFECT_TYPE.WIND:
			effectMagic = Instantiate( effectMagicWindPrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_WIND");
			break;

		}
		if(effectMagic != null)
			StartCoroutine(ParticleWatcher( effectMagic.GetComponent<ParticleSystem>()));
		// Fires as soon as the magic effect spawns, not when its particles finish.
		if(oncomplete != null)
			oncomplete();
	}

	public void Effect_R2P(Vector3 srcScreenPoint ,Vector3 targetScreenPoint , EFFECT_TYPE effectType , System.Action onhit = null , System.Action oncomplete = null)
	{
		StartCoroutine( IE_Effect_R2P( srcScreenPoint , targetScreenPoint , effectType , onhit , oncomplete  ) );
	}

	IEnumerator IE_Effect_R2P(Vector3 srcScreenPoint ,Vector3 targetScreenPoint , EFFECT_TYPE effectType , System.Action onhit , System.Action oncomplete)
	{
		GameObject magicBall = Instantiate( effectMagicBall_R2P_Prefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 startPosition = effectCam.ScreenToWorldPoint(srcScreenPoint);
		Vector3 endPosition = effectCam.ScreenToWorldPoint(targetScreenPoint);
		startPosition.y = 0.0f;
		endPosition.y = 0.0f;
		Vector3 delta = endPosition - startPosition;
		// Picks a quarter turn either way at random, so the ball bends to a random side on each
		// call.
		Vector3 midPosition = startPosition + ballCurveDistance * delta + ballCurveAmp * (Quaternion.Euler(Vector3.up * 90.0f * (Random.Range(0.0f,1.0f) > 0.5f?1.0f:-1.0f)) * delta);
		Vector3[] path = { midPosition, endPosition };
		
		int seq = 0;
		
		magicBall.transform.position = startPosition;
		iTween.MoveTo(magicBall, iTween.Hash(
			"path", path,
			"speed", ballMovingSpeed,
			"easetype", ballEaseType,
			"oncomplete", (System.Action<Vector3>)((v)=>seq++)
			));
		App.Sound.PlaySE("MAGIC_BALL");
		
		while(true)
		{
			float dBall = (endPosition - magicBall.transform.position).magnitude;
			float dPath = (endPosition - startPosition).magnitude;
			if( dBall / dPath < preHitEmitDistance )
				break;
			yield return new WaitForEndOfFrame();
		}
		
		GameObject effectHit = Instantiate( effectHitPrefab ) as GameObject;
		effectHit.transform.position = endPosition;
		
		while(seq < 1)
			yield return new WaitForEndOfFrame();
		while(seq < 1)
			yield return new WaitForEndOfFrame();
		
		Destroy( magicBall );
		if( onhit != null)
			onhit();
		App.Sound.PlaySE("MAGIC_HIT");
		yield return new WaitForSeconds( magicDelayTime );
		
		GameObject effectMagic = null;
		switch(effectType)
		{
		case EFFECT_TYPE.CAST:
			effectMagic = Instantiate( effectMagicCastPrefab ) as GameObject;
			effectMagic.transform.position = endPosition;
			break;
		case EFFECT_TYPE.FIRE:
			effectMagic = Instantiate( effectMagicFirePrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_FIRE");
			break;
		case EFFECT_TYPE.ICE:
			effectMagic = Instantiate( effectMagicIcePrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_ICE");
			break;
		case EFFECT_TYPE.WIND:
			effectMagic = Instantiate( effectMagicWindPrefab ) as GameObject;		
			effectMagic.transform.position = endPosition;
			App.Sound.PlaySE("MAGIC_WIND");
			break;
			
		}
		if(effectMagic != null)
			StartCoroutine(ParticleWatcher( effectMagic.GetComponent<ParticleSystem>()));
		if(oncomplete != null)
			oncomplete();
	}

	public void Effect_Score( Vector3 srcScreenPoint , Vector3 targetScreenPoint , System.Action oncomplete  = null)
	{

	}

	/// <summary>
	/// Flies the score ball with the score settings, curving the opposite way to P2R by using -90
	/// degrees, with no hit effect, sound or delay; oncomplete follows the ball's removal.
	/// </summary>
	IEnumerator IE_Effect_Score( Vector3 srcScreenPoint , Vector3 targetScreenPoint , System.Action oncomplete)
	{
		GameObject magicBall = Instantiate( effectMagicBall_Score_Prefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 startPosition = effectCam.ScreenToWorldPoint(srcScreenPoint);
		Vector3 endPosition = effectCam.ScreenToWorldPoint(targetScreenPoint);
		startPosition.y = 0.0f;
		endPosition.y = 0.0f;
		Vector3 delta = endPosition - startPosition;
		Vector3 midPosition = startPosition + scoreBallCurveDistance * delta + scoreBallCurveAmp * (Quaternion.Euler(Vector3.up * -90.0f) * delta);
		Vector3[] path = { midPosition, endPosition };
		
		int seq = 0;
		
		magicBall.transform.position = startPosition;
		iTween.MoveTo(magicBall, iTween.Hash(
			"path", path,
			"speed", scoreBallMovingSpeed,
			"easetype", scoreBallEaseType,
			"oncomplete", (System.Action<Vector3>)((v)=>seq++)
		));
		while(seq < 1)
			yield return new WaitForEndOfFrame();
		
		Destroy( magicBall );
		if( oncomplete != null)
			oncomplete();

	}

	public void Effect_Attack( Vector3 srcScreenPoint , Vector3 targetScreenPoint , System.Action oncomplete = null)
	{
		StartCoroutine( IE_Effect_Attack( srcScreenPoint , targetScreenPoint , oncomplete ) );
	}
	
	/// <summary>
	/// Same flight as the score coroutine, but it uses the R2P ball prefab.
	/// </summary>
	IEnumerator IE_Effect_Attack( Vector3 srcScreenPoint , Vector3 targetScreenPoint , System.Action oncomplete)
	{
		GameObject magicBall = Instantiate( effectMagicBall_R2P_Prefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 startPosition = effectCam.ScreenToWorldPoint(srcScreenPoint);
		Vector3 endPosition = effectCam.ScreenToWorldPoint(targetScreenPoint);
		startPosition.y = 0.0f;
		endPosition.y = 0.0f;
		Vector3 delta = endPosition - startPosition;
		Vector3 midPosition = startPosition + scoreBallCurveDistance * delta + scoreBallCurveAmp * (Quaternion.Euler(Vector3.up * -90.0f) * delta);
		Vector3[] path = { midPosition, endPosition };
		
		int seq = 0;
		
		magicBall.transform.position = startPosition;
		iTween.MoveTo(magicBall, iTween.Hash(
			"path", path,
			"speed", scoreBallMovingSpeed,
			"easetype", scoreBallEaseType,
			"oncomplete", (System.Action<Vector3>)((v)=>seq++)
			));
		while(seq < 1)
			yield return new WaitForEndOfFrame();
		
		Destroy( magicBall );
		if( oncomplete != null)
			oncomplete();
		
	}
	public void Effect_Bomb( Vector3 screenPoint)
	{
		StartCoroutine(IE_Effect_Bomb( screenPoint));
	}
	/// <summary>
	/// Spawns the bomb particle, hands it to ParticleWatcher and ends after one frame.
	/// </summary>
	IEnumerator IE_Effect_Bomb( Vector3 screenPoint )
	{
		GameObject particle = Instantiate( effectBombPrefab ) as GameObject;
		if (effectCam == null)
			effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
		Vector3 pos = effectCam.ScreenToWorldPoint( screenPoint );
		pos.y = 0.0f;
		particle.transform.position = pos;
		StartCoroutine(ParticleWatcher( particle.GetComponent<ParticleSystem>()));
		yield return null;

	}

	/// <summary>
	/// Checks IsAlive once per frame and destroys the whole particle object once it reports false.
	/// </summary>
	IEnumerator ParticleWatcher(ParticleSystem particle)
	{
		while(particle.IsAlive())
		{
			yield return null;
		}

		Destroy( particle.gameObject );
	}

	/// <summary>
	/// Returns the world position of the object FindGameObjectWithTag returns for the tag.
	/// </summary>
	Vector3 GetPoint( string gameObjectTag )
	{
		return GameObject.FindGameObjectWithTag(gameObjectTag).transform.position;
	}
}
