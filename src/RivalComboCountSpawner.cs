/*
 * Shows a floating combo counter whenever the rival circle removes balls. Awake finds the circle
 * by tag and subscribes, and OnDestroy unsubscribes. Chains below
 * Constants.minChainCountToShowCombo show nothing; longer chains spawn a scaled ComboCountText2 at
 * the removal centre.
 */
using UnityEngine;

public class RivalComboCountSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject comboCountTextPrefab;
    
    private RivalCircle circle;

    [SerializeField]
    private float scaleFactor = 0.3f;
    
    void Awake()
    {
        GameObject obj = GameObject.FindGameObjectWithTag("RivalCircle");
        // Without a tagged rival circle the spawner never subscribes, and it stays inert.
        if(obj != null)
        {
            circle = obj.GetComponent<RivalCircle>();
            circle.onRemoveDelegate += HandleRemovedFromCircle;
        }
    }
    
    void OnDestroy()
    {
        // circle is only set on a successful lookup, so this unsubscribes only when Awake actually
        // subscribed.
        if(circle != null)
        {
            circle.onRemoveDelegate -= HandleRemovedFromCircle;
        }
    }
    
    private void HandleRemovedFromCircle (int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem)
    {
        // 3色以上消さない場合はコンボはなしで表示しない
        if(chainCount < Constants.minChainCountToShowCombo)
        {
            return;
        }
        
        ComboCountText2 comboText = (Instantiate(comboCountTextPrefab) as GameObject).GetComponent<ComboCountText2>();
        // scaleFactor shrinks the counter; at the default of 0.3 it draws at 30 percent size.
        comboText.transform.localScale = Vector3.one * scaleFactor;
        
        comboText.Play(false, chainCount, center, null);
    }
}
