using UnityEngine;
using ValleTra.ClientAsset;

namespace ValleTra
{
    /// <summary>
    /// Base of the program's controllers and buttons; mResMgr is the resource manager that
    /// Entry registers with the ScriptManager.
    /// </summary>
    public class BaseController : MonoBehaviour
    {
        protected DORDATORClientAssetBaseManager mResMgr
        {
            get { return ScriptManager.GetInstance().ResMgr; }
        }

        protected ScriptManager mScriptMgr
        {
            get { return ScriptManager.GetInstance(); }
        }
    }
}
