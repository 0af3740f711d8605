/*
 * Static helpers for a Unity scene: vector, line and plane geometry, curve evaluation, weighted
 * and shuffled randomness, polling of the first touch or left mouse button, screen-to-world
 * raycasts, and handling of spawned effects and animation clips. The class has no fields, so each
 * method works only on its arguments and on Unity's global Input, Screen, Physics and Time state.
 * Input readers such as GetRaycastPoint pass screen points to ScreenToRaycast, which swaps them
 * for world hit points. CreateEffect and ReleaseEffect share a caller-owned GameObject array used
 * as a fixed-size pool, where null marks a free slot.
 */
using UnityEngine;

/// <summary>
/// Common
/// </summary>
public static class Common
{
    public static void Vibrate()
    {
    }

    /// <summary>
    /// GC
    /// </summary>
	public static void GarbageCollection()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

	/// <summary>
	/// Returns the object hit by a ray through screen point pos that matches tagStr and has the
	/// smallest world z, or null if no hit matches; an empty tagStr matches every hit. RaycastAll
	/// gives no guaranteed order, so the first loop only seeds a candidate. The second loop then
	/// compares transform z positions, not hit distances. Example: matching hits at z 5, 2 and 8,
	/// in that order, seed 5; 2 replaces it and 8 does not.
	/// </summary>
	public static GameObject RaycastNearObject( Camera cam, Vector3 pos, float distance, string tagStr, int layerMask )
    {
        int decideIdx = 0;
        GameObject raycastObj = null;
        RaycastHit[] raycasts;
        Ray ray = cam.ScreenPointToRay(pos);

        raycasts = Physics.RaycastAll(ray, distance, layerMask);
        if( raycasts.Length > 0 )
        {
            for( int i = 0; i < raycasts.Length; i++ )
            {
                // Counting before the test leaves decideIdx just past the seed, so the second loop
                // never compares the seed with itself.
                decideIdx++;
                if( raycasts[i].transform.tag == tagStr || tagStr == string.Empty )
                {
                    raycastObj = raycasts[i].transform.gameObject;
                    break;
                }
            }
        }

        if (raycastObj == null)
        {
            return raycastObj;
        }

        for( int i = decideIdx; i < raycasts.Length; i++ )
        {
            if( raycasts[i].transform.tag == tagStr || tagStr == string.Empty )
            {
                // select forward object
                if( raycastObj.transform.position.z > raycasts[i].transform.position.z )
                {
                    raycastObj = raycasts[i].transform.gameObject;
                }
            }
        }
        
        return raycastObj;
    }

    /// <summary>
    /// Projects pos onto the infinite line through seg1 and seg2, with t not clamped. Example: seg1
    /// (0,0,0), seg2 (2,0,0) and pos (5,3,0) give t 2.5 and (5,0,0), past seg2. Equal endpoints
    /// make the divisor zero, and every component becomes NaN.
    /// </summary>
    public static Vector3 PointSegmentPosition(Vector3 pos, Vector3 seg1, Vector3 seg2)
    {
        Vector3 normal = seg2 - seg1;
        Vector3 v1 = pos - seg1;
        float t = Vector3.Dot(normal, v1) / (normal.x * normal.x + normal.y * normal.y + normal.z * normal.z);
        Vector3 ret = normal * t;
        ret += seg1;
        return ret;
    }

    /// <summary>
    /// Returns 0 only when pos1 lies behind the plane through pos2, that is, when the dot product
    /// is negative. A point on the plane (dot 0) returns 1, the same as the front side.
    /// </summary>
    public static int PointPolySide(Vector3 pos1, Vector3 pos2, Vector3 normal)
    {
        float dot = 0.0f;
        Vector3 calcPos = Vector3.zero;
        calcPos = pos1 - pos2;
        dot = Vector3.Dot(calcPos, normal);

        if( dot > 0.0f )
        {
            return 1;
        }
        else if( dot < 0.0f)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// The cross product's length is the segment length times the distance from pos to the line. It
    /// is never negative, so it gives no side. Example: segment (0,0,0)-(2,0,0) and pos (1,3,0)
    /// give 6.
    /// </summary>
    public static float PointLineSideFloat(Vector3 pos, Vector3 seg1, Vector3 seg2)
    {
        Vector3 cross = Vector3.zero;
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;

        v1 = seg2 - seg1;
        v2 = pos - seg1;
        cross = Vector3.Cross(v1, v2);
        return cross.magnitude; 
    }

    /// <summary>
    /// Only the z of the cross product is used, so this decides the side in the XY plane: 1 for z
    /// of 0 or more, including a point on the line, and 0 for negative z. Example: with segment
    /// (0,0,0)-(2,0,0), pos (1,3,0) gives 1 and pos (1,-3,0) gives 0.
    /// </summary>
    public static int PointLineSide(Vector3 pos, Vector3 seg1, Vector3 seg2)
    {
        Vector3 cross = Vector3.zero;
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;

        v1 = seg2 - seg1;
        v2 = pos - seg1;
        cross = Vector3.Cross(v1, v2);
        if (cross.z >= 0.0f) return 1;
        else if (cross.z <= 0.0f) return 0;
        return 1; 
    }

    /// <summary>
    /// Intersects the infinite lines AB and CD using x and y only. denom is the 2D cross of their
    /// directions, so parallel or degenerate lines return false and leave cross unchanged. tmp is
    /// not clamped, so a crossing outside the segments still returns true. Example: A (0,0), B
    /// (2,2), C (0,2) and D (2,0) give denom -8, tmp 0.5 and cross (1,1,0).
    /// </summary>
    public static bool CalcIntersectionPoint( Vector3 posA, Vector3 posB, Vector3 posC, Vector3 posD, ref Vector3 cross)
    {
        float denom = (posB.x - posA.x) * (posD.y - posC.y) - (posB.y - posA.y) * (posD.x - posC.x);

        if (denom == 0)
        {
            return false;
        }

        Vector3 calcv = posC - posA;
        float tmp = ((posD.y - posC.y) * calcv.x - (posD.x - posC.x) * calcv.y) / denom;
        cross = posA + (posB - posA) * tmp;
        cross.z = 0;
        return true;
    }

    /// <summary>
    /// 円の中心、pos を中心にした時の、平面の傾きを返す
    /// </summary>
    /// <param name="pos">position of sphere</param>
    /// <param name="center">center position of plane</param>
    public static Vector3 GetWorldUpper( Vector3 pos, Vector3 center, Vector3 v1 )
    {
        Vector3 lateral = Vector3.zero;
        Vector3 lateralCenter = Vector3.zero;
        Vector3 perpendicular = Vector3.zero;
        Vector3 upper = Vector3.zero;

        lateral = center;
        lateralCenter = lateral;
        lateralCenter += v1;
        // The foot of the perpendicular from pos onto the line through center along v1; upper is
        // the unit vector from that foot to pos. Example: center at the origin, v1 (1,0,0) and pos
        // (3,4,0) give foot (3,0,0) and upper (0,1,0).
        perpendicular = PointSegmentPosition(pos, lateral, lateralCenter);
        upper = pos - perpendicular;
        upper = Vector3.Normalize(upper);

        return upper;
    }

    /// <summary>
    /// 左右の向きを出す
    /// </summary>
    public static Vector3 GetWorldForward(Vector3 upper, Vector3 center, Vector3 v1)
    {
        Vector3 fowCenter = Vector3.zero;
        fowCenter = center;
        fowCenter += v1;
        // fowCenter - center equals v1, so this returns Cross(v1, upper), not normalized.
        return Vector3.Cross(fowCenter - center, upper);
    }

    /// <summary>
    /// With v1 fixed to the x axis, upper is measured around the x-axis line through center, and
    /// forward is the normalized form of what GetWorldForward returns. Always returns true.
    /// Example: center at the origin and pos (0,0,5) give upper (0,0,1) and forward (0,-1,0).
    /// </summary>
    public static bool GetCalcUpper(Vector3 pos, Vector3 center, bool centerDisable, ref Vector3 ref_upper, ref Vector3 ref_forward)
    {
        Vector3 v1 = Vector3.zero;
        Vector3 v2 = Vector3.zero;
        Vector3 upper = Vector3.up;
        Vector3 forward = Vector3.forward;

        v1.x = 1.0f;
        if (centerDisable)
        {
            upper = Vector3.up;
            forward = Vector3.forward;
        }
        else
        {
            upper = GetWorldUpper(pos, center, v1);
            v2 = center;
            v2 += v1;
            forward = Vector3.Cross(v2 - center, upper);
            forward = Vector3.Normalize(forward);
        }
        ref_upper = upper;
        ref_forward = forward;
        return true;
    }

	//
	// @param[in] データ(バインドされる)
	//
	public static void ArrayShuffle(ref int[] array)
	{
		if( array == null )
        {
			return;
        }

		if( array.Length <= 1 )
        {
			return;
        }

		for( int i = 0; i < array.Length-1; ++i )
		{
			// The int Range excludes its maximum, so i+j stays in the array and each slot draws
			// uniformly from the elements not yet placed, a forward Fisher-Yates shuffle.
			int j = UnityEngine.Random.Range(0, array.Length - i);
            int t = array[i];
			array[i] = array[i+j];
			array[i+j] = t;
		}
	}

	//
	// @param[in] データ(size == n)[データが大きい方が発生頻度が多い]
	// @param[in] 要素数(-1なら配列の要素数)
	//
	public static int Dice( int[] data, int length )
	{
        int sum = 1;

		// A length of -1 means the whole array. A length of 0, or any other negative value, skips
		// both loops, and that is the only way -1 is returned.
		if( length == -1 )
        {
			length = data.Length;
        }

		for( int i = 0; i < length; ++i )
        {
			sum += data[i];
        }

		// The float Range includes both ends, so dm runs from 0 up to sum inclusive.
		int dm = (int)(UnityEngine.Random.Range( 0.0f, 1.0f ) * sum);
		sum = 0;

		int ret = -1;
		for( int i = 0; i < length; ++i )
		{
			sum += data[i];
			// First positive weight whose running sum reaches dm wins, with the last index as
			// fallback. Weights {1,0,3}: sum 5; dm 0-1 picks 0, dm 2-5 pick 2.
			if(( sum >= dm && data[i] > 0 ) || i >= length-1 )
			{
				ret = i;
				break;
			}
		}
        return ret;
	}

	// 座標の動き
	public static Vector2 UVAnimation(Vector2 v1, float mag)
	{
		// Only y scrolls, by mag units per second, wrapping into [0,1): -0.3 becomes 0.7 and 1.25
		// becomes 0.25. An exact 0 turns into 1 here and back into 0 below.
		v1.y += (mag * Time.deltaTime);
		if( v1.y <= 0.0f )
		{
			v1.y = v1.y % 1.0f;
			v1.y = (1.0f + v1.y);
		}
		if( v1.y >= 1.0f )
		{
			v1.y = v1.y % 1.0f;
		}
		return v1;
	}
	
	/// <summary>
	/// ベジェ曲線
	/// </summary>
	/// <param name="pt">Point.</param>
	/// <param name="t">T.</param>
	public static Vector3 Bezier( Vector3[] pt, float t )
	{
		Vector3 prevPt = Vector3.zero;
		// Weights each control point by its Bernstein term of degree count-1. With three points
		// and t 0.5, the weights are 0.25, 0.5 and 0.25. An empty array returns zero.
		int m = pt.Length - 1;
		for( int i = 0; i < pt.Length; i++ ) 
		{
			prevPt += pt[i] * combi( m, i ) * Mathf.Pow( t, i ) * Mathf.Pow( (1-t), m-i );
		}
		return prevPt;
	}

	/// <summary>
	/// Computes m choose n as a running product; ret holds m choose i after each step, so the
	/// integer division is exact. Example: m 4 and n 2 give 4, then 4*3/2 = 6.
	/// </summary>
	private static float combi( int m, int n )
	{
		int num = m;
		int ret = 1;
		for( int i = 1; i <= n; i++ )
		{
			ret = ret * num / i;
			num--;
		}
		return ret;
	}
	
	/// <summary>
	/// ３次エルミートベジェ
	/// </summary>
	/// <param name="sPos">start Position</param>
	/// <param name="dPos">end Position</param>
	/// <param name="sVel">start Velocity</param>
	/// <param name="dVel">end Velocity</param>
	/// <param name="time">Tパラメータ</param>
	public static Vector3 Ferguson( Vector3 sPos, Vector3 dPos, Vector3 sVel, Vector3 dVel, float time )
	{
		Vector3 ret = Vector3.zero;
		
		// 各パラメータを３次、２次、１次、０次のカテゴリーに分けて、さらに項ごとに分けて演算
		float cTi3 = Mathf.Pow( time, 3 );
		float cTi2 = Mathf.Pow( time, 2 );
		float cTi1 = time;
		float cTi0 = 1.0f;
		
		// Hermite basis values for start point, end point, start velocity and end velocity. At
		// time 0 only ct3 is 1, giving sPos; at time 1 only ct2 is 1, giving dPos; at 0.5 they are
		// 0.5, 0.5, 0.125 and -0.125.
		float ct3 = cTi3 * 2.0f  + cTi2 * ( -3.0f ) + cTi1 * 0.0f + cTi0 * 1.0f;
		float ct2 = cTi3 * ( -2.0f ) + cTi2 * 3.0f  + cTi1 * 0.0f + cTi0 * 0.0f;
		float ct1 = cTi3 * 1.0f  + cTi2 * ( -2.0f ) + cTi1 * 1.0f + cTi0 * 0.0f;
		float ct0 = cTi3 * 1.0f  + cTi2 * ( -1.0f ) + cTi1 * 0.0f + cTi0 * 0.0f;
		
		// 項ごとの結果を足す
		ret.x = ct3 * sPos.x + ct2 * dPos.x + ct1 * sVel.x + ct0 * dVel.x;
		ret.y = ct3 * sPos.y + ct2 * dPos.y + ct1 * sVel.y + ct0 * dVel.y;
		ret.z = ct3 * sPos.z + ct2 * dPos.z + ct1 * sVel.z + ct0 * dVel.z;
		
		return ret;
	}

    /// <summary>
    /// 座標を取得する
    /// </summary>
	public static Vector3 GetScreenPosition( Vector3 pos, float height )
	{
		Vector3 cpos = pos;
		// Moves the origin to the screen centre and scales so the full screen height spans height
		// units; z is unchanged. Example: on a 1080x1920 screen, height 1280 and pos (540,1920)
		// give (0,640).
		float aspect = height / (float)Screen.height;
		cpos.x -= (float)Screen.width / 2.0f;
		cpos.y -= (float)Screen.height / 2.0f;
		cpos.x *= aspect;
		cpos.y *= aspect;
		return cpos;
	}

    public static bool GetLinecastPoint( LayerMask layerMask, out RaycastHit raycast, Vector3 start, Vector3 end )
    {
        if( !Physics.Linecast(start, end, out raycast, layerMask) )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 座標を求める
    /// </summary>
    /// <param name="cam">Camera</param>
    /// <param name="layerMask">LayerMask</param>
    /// <param name="pos">座標</param>
    public static bool GetRaycastPoint( Camera cam, LayerMask layerMask, ref Vector3 pos, ref TouchPhase phase, Vector2 compe )
    {
        Vector3 touchpos = Vector3.zero;

        // The first touch wins over the mouse. Mouse press is checked before release and release
        // before hold, so a press frame reports Began. With no input, the method returns false and
        // pos and phase keep their values. After a missed raycast, phase has still been updated.
        if ( Input.touchCount > 0 )
        {
            touchpos = Input.GetTouch(0).position;
            phase = Input.GetTouch(0).phase;
        }
        else if( Input.GetMouseButtonDown(0) )
        {
            touchpos = Input.mousePosition;
            phase = TouchPhase.Began;
        }
        else if( Input.GetMouseButtonUp(0) )
        {
            touchpos = Input.mousePosition;
            phase = TouchPhase.Ended;
        }
        else if( Input.GetMouseButton(0) )
        {
            touchpos = Input.mousePosition;
            phase = TouchPhase.Moved;
        }
        else
        {
            return false;
        }

        touchpos.x += compe.x;
        touchpos.y += compe.y;

        if( !ScreenToRaycast(cam, ref touchpos, layerMask) )
        {
            return false;
        }

        pos = touchpos;
        return true;
    }

    public static bool GetRaycastPoint2( Camera cam, LayerMask layerMask, ref Vector3 pos, ref TouchPhase phase, Vector3 compe )
    {
        // pos is shifted in place, so after a miss the caller's pos holds the offset screen point;
        // after a hit it holds the world point.
        pos.x += compe.x;
        pos.y += compe.y;

        if( !ScreenToRaycast(cam, ref pos, layerMask) )
        {
            return false;
        }
        return true;
    }

    public static bool ScreenToRaycast(Camera cam, ref Vector3 touchpos, LayerMask layerMask)
    {
        RaycastHit hit;
        Ray ray = cam.ScreenPointToRay(touchpos);
        // The ray reaches at most 4000 units. touchpos is replaced only on a hit and keeps the
        // screen point otherwise.
        if( !Physics.Raycast(ray, out hit, 4000.0f, layerMask) )
        { 
            return false;
        }
        touchpos = hit.point;
        return true;
    }

    /// <summary>
    /// Escapeキーを押したかどうか
    /// </summary>
    public static bool IsEscapeDown()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Escapeキーを離したかどうか
    /// </summary>
    public static bool IsEscapeUp()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            return true;
        }
        return false;
    }

    public static bool IsButtonPress()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    public static bool IsButtonDown()
    {
        if( Input.touchCount > 0 )
        {
            return true;
        }
        if( Input.GetMouseButton(0) )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// height is a fraction of the screen height, and only presses below that line count. Example:
    /// 0.8 on a 1920-pixel screen accepts y under 1536.
    /// </summary>
    public static bool IsButtonLimitPress( float height )
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                if (Screen.height * height > touch.position.y)
                {
                    return true;
                }
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (Screen.height * height > Input.mousePosition.y)
            {
                return true;
            }
        }

        return false;
    }

    public static bool GetTouchPosition( ref Vector3 pos )
    {
        // Uses the first touch in any phase, otherwise the mouse on a press, release or held
        // frame. pos is untouched when the method returns false.
        if (Input.touchCount > 0)
        {
            pos = Input.GetTouch(0).position;
            return true;
        }

        if (Input.GetMouseButtonDown(0))
        {
            pos = Input.mousePosition;
            return true;
        }
        
        if (Input.GetMouseButtonUp(0))
        {
            pos = Input.mousePosition;
            return true;
        }

        if( Input.GetMouseButton(0) )
        {
            pos = Input.mousePosition;
            return true;
        }
        
        return false;
    }

    public static bool IsButtonUp()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                return true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            return true;
        }

        return false;
    }

    public static void ReleaseEffect(ref GameObject[] obj)
    {
        // The array keeps its length, so CreateEffect can refill the slots nulled here.
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                GameObject.Destroy(obj[i]);
                obj[i] = null;
            }
        }
    }

    public static void SetPauseEffect(bool pause, ref GameObject[] obj)
    {
        ParticleEmitter particle = null;

        // Only the ParticleEmitter component is toggled; null slots and objects without one are
        // skipped.
        for (int i = 0; i < obj.Length; i++)
        {
            if (obj[i] != null)
            {
                particle = obj[i].GetComponent<ParticleEmitter>();

                if (particle != null)
                {
                    if (pause)
                    {
                        particle.enabled = false;
                    }
                    else
                    {
                        particle.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// エフェクトを作成する
    /// </summary>
    /// <param name="inst">元のアセット</param>
    /// <param name="cr">作成したエフェクト</param>
    /// <param name="obj">作成したオブジェクト一覧</param>
    public static bool CreateEffect(GameObject inst, ref GameObject cr, ref GameObject[] obj)
    {
        bool ret = false;

        if (inst == null)
        {
            return false;
        }

        // The first null slot gets the new instance, which is also returned through cr. A full
        // pool instantiates nothing, leaves cr unchanged and returns false.
        for (int i = 0; i < obj.Length; i++)
        {
            if(obj[i] == null)
            {
                obj[i] = (GameObject)GameObject.Instantiate(inst);
                cr = obj[i];
                ret = true;
                break;
            }
        }
        return ret;
    }

    public static bool ReqParticle(GameObject particle, ref GameObject obj, Vector3 pos)
    {
        if (particle == null)
        {
            return false;
        }

        // Keeps one live instance per obj reference by destroying the previous one before the
        // replacement is created and moved to pos. A null particle returns false before this point
        // and leaves the old instance.
        if (obj != null)
        {
            GameObject.Destroy(obj);
            obj = null;
        }

        obj = (GameObject)GameObject.Instantiate(particle);

        if (obj == null)
        {
            return false;
        }

        obj.transform.position = pos;
        return true;
    }

    /// <summary>
    /// アニメーションの設定
    /// </summary>
	public static bool SetAnimationSettings( ref Animation anim, string animName, WrapMode mode )
    {
        AnimationClip animClip = null;

        if (anim == null)
        {
            return false;
        }

        // Returns false when anim is null or has no clip of that name; otherwise it sets that
        // clip's wrap mode.
        animClip = anim.GetClip(animName);

        if (animClip == null)
        {
            return false;
        }

        animClip.wrapMode = mode;
        return true;
    }

    /// <summary>
    /// アニメーションの再生
    /// </summary>
    public static bool PlayAnim(Animation anim, string animName ,ref string refName, float time)
    {
        return true;
    }

    /// <summary>
    /// アニメーションが終わっているかどうか
    /// </summary>
    public static bool IsAnimFinish( Animation anim, string animName )
    {
        // A missing clip, or an Animation playing nothing, counts as finished. isPlaying covers
        // every clip on anim, so while any clip plays, the named state's normalizedTime decides.
        if (anim.GetClip(animName) == null)
        {
            if (Property.debugLog)
            {
                Debug.Log("Player IsAnimFinish Error!!! " + animName);
            }
            return true;
        }

        if (!anim.isPlaying)
        {
            return true;
        }
        else
        {
            if (anim[animName].normalizedTime >= 1.0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// アニメーションモードを設定
    /// </summary>
	public static bool SetAnimationMode( ref Animation anim, string name, WrapMode mode )
    {
        AnimationClip animClip = null;

        // Returns false only when no clip has that name.
        animClip = anim.GetClip(name);

        if (animClip != null)
        {
            animClip.wrapMode = mode;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 指定したオブジェクトのレイヤーを設定する
    /// </summary>
    public static bool SetLayer( GameObject obj, int layer, bool child = true )
    {
        if (obj == null)
        {
            return false;
        }

        // When child is true, the call recurses into every descendant, so the whole hierarchy ends
        // up on layer.
        obj.layer = layer;

        if (child)
        {
            for (int i = 0; i < obj.transform.GetChildCount(); i++)
            {
                SetLayer(obj.transform.GetChild(i).gameObject, layer, child);
            }
        }
        return true;
    }

    public static GameObject AddChild( GameObject root, GameObject prefab )
    {
        GameObject ret = Object.Instantiate(prefab) as GameObject;
        
        if( ret != null )
        {
            ret.transform.parent = root.transform;
        }
        
        return ret;
    }

    /// <summary>
    /// Vector3 is a struct, so these helpers return a changed copy that the caller must assign
    /// back.
    /// </summary>
    public static Vector3 SetTransFormX( Vector3 pos, float val )
    {
        pos.x = val;
        return pos;
    }
    public static Vector3 SetTransFormY( Vector3 pos, float val )
    {
        pos.y = val;
        return pos;
    }
    public static Vector3 SetTransFormZ( Vector3 pos, float val )
    {
        pos.z = val;
        return pos;
    }

    public static Vector3 AddPositionFormX( Vector3 pos, float val )
    {
        pos.x += val;
        return pos;
    }
    public static Vector3 AddPositionFormY( Vector3 pos, float val )
    {
        pos.y += val;
        return pos;
    }
    public static Vector3 AddPositionFormZ( Vector3 pos, float val )
    {
        pos.z += val;
        return pos;
    }

    /// <param name="val">値</param>
    public static void SetPositionY(Transform trans, float val)
    {
        // localPosition returns a copy, so y is changed on a local vector that is then written
        // back whole.
        Vector3 pos = trans.localPosition;
        pos.y = val;
        trans.localPosition = pos;
    }
}
