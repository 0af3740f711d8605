/*
 * Lets the player pick up to three distinct bonus items before a game, shows them in three slots
 * and starts the game if their total cost can be paid. Open begins with an empty selection. Each
 * add or remove refreshes the slot sprites and enables the start button only while the saved money
 * covers the cost. Starting spends the money, hands the list to GameControl, shrinks and closes
 * the dialog, stops the menu BGM and fades into the GAME state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIItemSelect : UIController
{
    private const float SHRUNK_SCALE = 0.01f;


    [SerializeField]
    private UIButtonMessage m_CloseButtonMessage;
    [SerializeField]
    private UIButton m_StartButton;
    [SerializeField]
    private GameObject	m_ScaleObject;
    [SerializeField]
    private UISprite[] currentBonusItems;


    private List<Item.Type> bonusItems;

    public override void Open()
    {	
        base.Open();
        // A new list rather than Clear, so the list handed to GameControl by an earlier start is
        // not emptied.
        bonusItems = new List<Item.Type>();

        UpdateCurrentBonusItems();
        UpdateStartButtonAvailability();
      
        //サイズを最小にした状態から拡大させる
        m_ScaleObject.transform.localScale = new Vector3(SHRUNK_SCALE, SHRUNK_SCALE, 1f);
        iTween.ScaleTo(m_ScaleObject,iTween.Hash(
            "x", 1.0f,"y", 1.0f,"time",0.3f, "islocal", true));
    }
    
    public override void Close()
    {
        ButtonLock = false;
        base.Close();
    }
    
    void OnPushClose()
    {
        OnButtonPush(() =>
        {
            iTween.ScaleTo(m_ScaleObject,iTween.Hash(
                "x", SHRUNK_SCALE,"y", SHRUNK_SCALE,"time",0.3f,
                "islocal", true,"oncomplete","Close", "oncompletetarget", gameObject));
        });
    }
    
    void OnPushGameStart()
    {
        OnButtonPush(() =>
        {
            // If the money cannot be spent, nothing else happens and the dialog stays open.
            if (!SaveData.SystemSaveData.TrySpendMoney(CalculateCostOfItems()))
            {
                return;
            }

            App.GameControl.BonusItems = bonusItems;
            
            // The shrink tween's completion calls Close, which releases ButtonLock.
            OnPushClose();
            
            string menu_bgm_key = App.GameControl.MenuBGM_Key;
            
            if (!String.IsNullOrEmpty(menu_bgm_key))
            {
                App.Sound.StopBGM( menu_bgm_key, 1, LightSoundManager.SOUND_KIND.BGM_00);
            }

            // GAME is entered from FadeOut's callback, not directly here.
            App.UI.FadeOut(() =>
                           {
                               App.State.Change(ApplicationManager.STATE.GAME);   
                           },
                           1);
        });
    }
    
    public void SetCloseButtonEvent(GameObject target, string func_name)
    {
        // Without an assigned close button the call is ignored.
        if (m_CloseButtonMessage == null)
        {
            return;
        }


        m_CloseButtonMessage.target = target;
        m_CloseButtonMessage.functionName = func_name;
    }

    private void UpdateStartButtonAvailability()
    {
        // Rechecked after every change of the selection.
        m_StartButton.isEnabled = SaveData.SystemSaveData.CanSpendMoney(CalculateCostOfItems());
    }

    private int CalculateCostOfItems()
    {
        return Item.MoneyCostOfItems(bonusItems);
    }

    private void TryAddItem( Item.Type itemType )
    {
        // Duplicates and a fourth item are ignored, leaving the slots unchanged.
        if ( bonusItems.Contains(itemType) )
        {
            // no dupes
            return;
        }

        if ( bonusItems.Count>=3  )
        {
            // max items, do nothing
            return;
        }

        bonusItems.Add(itemType);

        UpdateCurrentBonusItems();
        UpdateStartButtonAvailability();
    }

    private void TryRemoveItem(int itemIndex)
    {
        // Removing from an empty slot, such as slot 3 with two items, does nothing.
        if (bonusItems.Count <= itemIndex)
        {
            return;
        }

        // Later items shift left: removing index 0 of [Bomb, WildBall, IncreaseTime] leaves
        // [WildBall, IncreaseTime].
        bonusItems.RemoveAt(itemIndex);

        UpdateCurrentBonusItems();
        UpdateStartButtonAvailability();
    }

    private void UpdateCurrentBonusItems()
    {
        // Assumes currentBonusItems has at least three entries; filled slots use the enum name,
        // such as bonus_Bomb, and empty ones use no_bonus.
        for (int i = 0; i < 3; i++)
        {
            if (bonusItems.Count <= i)
            {
                currentBonusItems[i].spriteName = "no_bonus";
            }
            else
            {
                currentBonusItems[i].spriteName = "bonus_" + bonusItems[i];
            }
        }
    }

    void OnPushRemoveAllOfColor()
    {
        TryAddItem( Item.Type.RemoveAllOfColor );
    }
    
    void OnPushBomb()
    {
        TryAddItem( Item.Type.Bomb );
    }
    
    void OnPushIncreaseTime()
    {
        TryAddItem( Item.Type.IncreaseTime );
    }
    
    void OnPushIncreaseScore()
    {
        TryAddItem( Item.Type.IncreaseScore );
    }
    
    void OnPushWildBall()
    {
        TryAddItem( Item.Type.WildBall );
    }

    void OnPushItem1()
    {
        TryRemoveItem(0);
    }

    void OnPushItem2()
    {
        TryRemoveItem(1);
    }

    void OnPushItem3()
    {
        TryRemoveItem(2);
    }

}
