/*
 * Looks up widget-module settings by numeric id, using a table read once from the "ModuleConfig"
 * JSON text asset in Resources. InitConfig builds a static dictionary keyed by each module's name
 * string, and every getter turns the int id into a string for the lookup. Unknown ids fall back to
 * None, 0, false, null, an empty ModuleInfo, or "play". Only GetModuleAry calls InitConfig itself,
 * so the other getters need InitConfig to have run first, since mModules is null until then.
 * Helpers for id remapping, auth-cookie layouts and ordering card children by name round this out.
 */
using System.Collections.Generic;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;

/// <summary>
/// Bundle and asset names returned by GetModuleInfo. Both stay null when the module id is not in
/// the config.
/// </summary>
public class ModuleInfo
{
    public string abName;
    public string assetName;
}


public class WidgetModuleUtils
{
    public static int[] _moduleIdAry = new int[]
    {
        10000,
        1201,
        10004,
        10003,
        10002,
        10006,
    };

    /// <summary>
    /// Per-slot image sizes for module 10000: one 690x388 lead slot followed by five 284x160 slots.
    /// The arrays below follow the same one-entry-per-card pattern for their ids.
    /// </summary>
    private static ImageUtils.ImageType[] _module10000 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size690x388,
        ImageUtils.ImageType.Size284x160,
        ImageUtils.ImageType.Size284x160,
        ImageUtils.ImageType.Size284x160,
        ImageUtils.ImageType.Size284x160,
        ImageUtils.ImageType.Size284x160,
    };

   private static ImageUtils.ImageType[] _module10002 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
    };

    private static ImageUtils.ImageType[] _module10003 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size260x360,
        ImageUtils.ImageType.Size260x360,
        ImageUtils.ImageType.Size260x360,
    };
    private static ImageUtils.ImageType[] _module10004 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size640x640,
        ImageUtils.ImageType.Size640x640,
        ImageUtils.ImageType.Size640x640,
        ImageUtils.ImageType.Size640x640,
        ImageUtils.ImageType.Size640x640,
        ImageUtils.ImageType.Size640x640,
    };
    private static ImageUtils.ImageType[] _module1201 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size330x684,
        ImageUtils.ImageType.Size332x332,
        ImageUtils.ImageType.Size490x332,
        ImageUtils.ImageType.Size332x332,
        ImageUtils.ImageType.Size490x332,
    };

    private static ImageUtils.ImageType[] _module10006 = new ImageUtils.ImageType[]
    {
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
        ImageUtils.ImageType.Size480x270,
    };
 
    /// <summary>
    /// Keys are the name strings from the config, and values are each entry's baseWidgetModule.
    /// </summary>
    private static Dictionary<string, BaseWidgetModule> mModules;

    private static BaseWidgetModule GetModule(int moduleId)
    {
        BaseWidgetModule module = null;
        // TryGetValue leaves module null for an unknown id.
        mModules.TryGetValue(moduleId.ToString(), out module);
        return module;
    }

    /// <summary>
    /// Builds the table only on the first call; later calls return at once. A duplicate module name
    /// in the config makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public static void InitConfig()
    {
        if (mModules == null)
        {
            mModules = new Dictionary<string, BaseWidgetModule>();
            mModules.Clear();
            TextAsset ta = Resources.Load("ModuleConfig") as TextAsset;
            ModuleList moduleList = JsonUtility.FromJson<ModuleList>(ta.text);
            foreach (WidgetModule module in moduleList.mWidgetModule)
            {
                mModules.Add(module.name, module.baseWidgetModule);
            }
        }
    }

    /// <summary>
    /// The initial true is always overwritten, because GetCardByID must assign its out parameter.
    /// </summary>
    public static bool ShowModuleType(int moduleId)
    {
        bool ret = true;
        ScriptManager.GetInstance().PanoramaFilterlMgr.GetCardByID(moduleId, out ret);
        return ret;
    }

    public static ModuleType GetModuleType(int moduleId)
    {
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.mModuleType;
        }
        return ModuleType.None;
    }

    public static int GetItemNum(int moduleId)
    {
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.mItemNum;
        }
        return 0;
    }

    public static ModuleInfo GetModuleInfo(int moduleId)
    {
        ModuleInfo moduleInfo = new ModuleInfo();
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            moduleInfo.abName = module.mabName;
            moduleInfo.assetName = module.massetName;
        }
        return moduleInfo;
    }

    /// <summary>
    /// Remaps 10007 to 10002 and 10008 to 10003. Any other id is returned unchanged.
    /// </summary>
    public static int GetReplaceId(int moduleId)
    {
        if (moduleId == 10007)
        {
            return 10002;
        }

        if (moduleId == 10008)
        {
            return 10003;
        }

        return moduleId;
    }

    public static bool CanShowMore(int moduleId)
    {
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.mShowMore;
        }
        return false;
    }

    /// <summary>
    /// Module "10009" is listed only for new players. The list is deduplicated by asset name, so
    /// when several keys share an asset only the first one enumerated yields an entry. For example,
    /// keys 10002 and 10007 with the same asset produce only "module10002" if 10002 comes first.
    /// </summary>
    public static string[] GetModuleAry()
    {
        InitConfig();
        List<string> list = new List<string>();
        List<string> retStrAry = new List<string>();
        foreach (KeyValuePair<string, BaseWidgetModule> pair in mModules)
        {
            if (pair.Key.Equals("10009"))
            {
                var isNew = VRServiceManager.GetSystemInfoService().IsNewPlayer();
                if (!isNew)
                {
                    continue;
                }
            }
            if (!list.Contains(pair.Value.massetName))
            {
                list.Add(pair.Value.massetName);
                retStrAry.Add(string.Format("module{0}", pair.Key));
            }
        }

        return retStrAry.ToArray();
    }

    public static bool CheckCanShowTopic(int moduleId)
    {

        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.mShowTopic;
        }
        return false;
    }

    public static string GetRseatValue(int moduleId)
    {
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.RseatValue;
        }
        return "play";
    }

    /// <summary>
    /// Only these three layout types report that an auth cookie is needed.
    /// </summary>
    public static bool CheckNeedAuthCookie(dataLayoutType type)
    {
        return type == dataLayoutType.lanlarioType || type == dataLayoutType.vrLiveType || type == dataLayoutType.attentionAnchorType;
    }

    public static ImageUtils.ImageType[] GetCardElementImageType(int moduleId)
    {
        BaseWidgetModule module = GetModule(moduleId);
        if (module != null)
        {
            return module.mImageType;
        }
        return null;
    }

    /// <summary>
    /// Orders the CardElement children by the last character of each name, read as a 1-based digit:
    /// "pic3" lands at index 2. Only one trailing character is read, so a name ending in a
    /// non-digit fails to parse, and "pic10" gives index -1. Either throws, as does a digit larger
    /// than the child count.
    /// </summary>
    public static CardElement[] GetCardElementsByCorrectSort(GameObject gameObject)
    {
        CardElement[] pics= gameObject.GetComponentsInChildren<CardElement>();
        CardElement[] result= new CardElement[pics.Length];
        for (int i =0;i< pics.Length;i++)
        {
            var o = int.Parse(pics[i].name[pics[i].name.Length - 1].ToString());
            result[o - 1] = pics[i];
        }
        return result;
    }

    /// <summary>
    /// Returns the module's qpid statistics flag from the config, or false for an unknown id. The
    /// two getters below follow the same pattern for the big-picture and TV-picture flags.
    /// </summary>
    public static bool NeedStatisticQpid(int moduleID)
    {
        BaseWidgetModule module = GetModule(moduleID);
        if (module != null)
        {
            return module.mQpid;
        }
        return false;
    }

    public static bool NeedUseBigPic(int moduleID)
    {
        BaseWidgetModule module = GetModule(moduleID);
        if (module != null)
        {
            return module.mUseBigPi;
        }
        return false;
    }

    public static bool NeedUseTvPic(int moduleID)
    {
        BaseWidgetModule module = GetModule(moduleID);
        if (module != null)
        {
            return module.mUseTvPiC;
        }
        return false;
    }
}
