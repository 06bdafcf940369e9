/*
 * On enable, shows the first effect child and hides the second. After 2.383 seconds it shows the
 * second, and two seconds later it deactivates its own GameObject, whose OnDisable hides both
 * children. Awake needs both named children to exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProtectAnimation : MonoBehaviour {

    #region field & property

    GameObject _Effect1;
    GameObject _Effect2;
    #endregion

    #region private method
    void Awake()
    {
        _Effect1   = transform.Find("protectAnimationPMHT").gameObject;
        _Effect2   = transform.Find("protectAnimationPM").gameObject;
    }
    void OnEnable()
    {
        StartCoroutine(PlayProtectionEffect()); 
    }
    IEnumerator PlayProtectionEffect()
    {
        _Effect1.SetActive(true);
        _Effect2.SetActive(false);
        yield return new WaitForSeconds(2.383f);
        _Effect2.SetActive(true);
        yield return new WaitForSeconds(2f);
        this.gameObject.SetActive(false);
    }
    void OnDisable()
    {
        _Effect1.SetActive(false);
        _Effect2.SetActive(false);
    }
    #endregion
}
