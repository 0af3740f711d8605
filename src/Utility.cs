/*
 * Static helpers for tagged lookups, angle arithmetic and single-pointer input. NormalizeDegree
 * wraps angles into 0 to 360, and CalculateDiffDegree uses it to get the signed turn from one
 * angle to another. The touch helpers read the mouse in the editor and the first touch on devices.
 */
using UnityEngine;

public class Utility
{
    private const string ballPath = "Circle3Match/Ball";
    
    public static Vector3 GetPoint(string gameObjectTag)
    {
        // The tagged object must exist; a null result from the lookup makes the property access
        // fail.
        return GameObject.FindGameObjectWithTag(gameObjectTag).transform.position;
    }

    /*
     * 角度の正規化
     */
    public static float NormalizeDegree(float degree)
    {
        // Wraps by repeated steps of 360, and the result keeps 360 itself: -30 gives 330, 725
        // gives 5, and 720 stays at 360.
        for(; degree < 0; degree += 360.0f) ;
        for(; degree > 360; degree -= 360.0f) ;
        return degree;
    }
    
    /**
     * d1をd2に回転する際の差を求める
     * @parameter 符号付きで戻す
     */
    public static float CalculateDiffDegree(float d1, float d2)
    {
        d1 = NormalizeDegree(d1);
        d2 = NormalizeDegree(d2);

        // まず、d2がどっちのMAXを超えているがを調整する
        float dd = d2 - d1;
        // d2 is shifted by full turns until the difference lies within ±180. For d1 350 and d2 10,
        // dd starts at -340, d2 becomes 370, and the result is +20.
        for(; dd > 180; dd = d2 - d1)
        {
            d2 -= 360;
        }
            
        for(; dd < -180; dd = d2 - d1)
        {
            d2 += 360;
        }
        
        return dd;
    }
    
    public static bool TouchUp()
    {
        // In the editor the left mouse button stands in for the first touch.
        if(Application.isEditor)
        {
            return Input.GetMouseButtonUp(0);
        }
        else
        {
            if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public static bool TouchDown()
    {
        if(Application.isEditor)
        {
            return Input.GetMouseButtonDown(0);
        }
        else
        {
            if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                return true;
            }
        }
        
        return false;
    }
    
    public static bool Touching()
    {
        if(Application.isEditor)
        {
            return Input.GetMouseButton(0);
        }
        else
        {
            // On devices Touching excludes the Began and Ended frames, while the editor's mouse
            // check is also true on the press frame.
            if(Input.touchCount > 0
               && Input.touches[0].phase != TouchPhase.Began
               && Input.touches[0].phase != TouchPhase.Ended)
            {
                return true;
            }
        }
        
        return false;
    }
}
