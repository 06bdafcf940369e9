/*
 * Editor-creatable asset that stores five textures plus a selected and an unselected frame sprite,
 * all assigned in the inspector.
 */
using UnityEngine;
namespace ValleTra.YKUI
{
    [CreateAssetMenu(menuName = "ValleTra/Lanlario/GiftIconTable ")]
    public class GiftIconTable : ScriptableObject
    {
        public Texture GiftNoble;
        public Texture GiftGuard;
        public Texture GiftVR;
        public Texture GiftStock;
        public Texture GiftMoney;
        public Sprite GiftFrameSelect;
        public Sprite GiftFrameNoSelect;


    }
}
