/*
 * Abstract base whose enable, disable, reset and init hooks are empty virtual methods that
 * subclasses override as needed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra {
  public abstract class YK_BaseConsoleWidget : MonoBehaviour {
    protected virtual void OnEnable() {

    }
    
    protected virtual void OnDisable() {

    }

    public virtual void ResetUI() {

    }

    public virtual void InitWidget(float addWidth = 0,float addHeight = 0,bool blockRay = true) {
    
    }
  }
}
