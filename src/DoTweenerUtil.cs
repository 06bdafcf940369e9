/*
 * Tags tweens with one shared string id or clears it again, and KillAll passes that same id to
 * DOTween.KillAll along with the complete flag. RemoveAllEventualID clears the id on every tween
 * in the given list.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public static class DoTweenerUtil
{
    static string tweenString = "supertween";

    //添加tween的string ID，用于全局动画暂停/重播/杀死整体动画
    public static void AddEventualID(Tween tween)
    {
        tween.SetId(tweenString);
    }

    //移除tween的ID
    public static void RemoveEventualID(Tween tween)
    {
        tween.SetId(null);
    }

    //移除Tween
    public static void RemoveAllEventualID (List<Tween> tweens)
    {
        foreach (Tween tween in tweens)
        {
            tween.SetId(null);
        }
    }

    //杀死全部的的tween动画
    public static void KillAll(bool complete = false)
    {
        DOTween.KillAll(complete, tweenString);
    }


}
