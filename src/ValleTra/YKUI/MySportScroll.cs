using UnityEngine;
namespace ValleTra.YKUI
{
    /// <summary>
    /// The sport screen uses index 0 for super rights and index 1 for normal rights when showing or
    /// hiding groups.
    /// </summary>
    public class MySportScroll : MypageScroll
    {
        public override void GeneralRights()
        {
            base.GeneralRights();

            parentTransform[1].gameObject.SetActive(true);
        }

        public override void SpecialRights()
        {
            base.SpecialRights();

            parentTransform[0].gameObject.SetActive(true);
        }

        public override void NoneGeneralRights()
        {
            base.NoneGeneralRights();

            parentTransform[1].gameObject.SetActive(false);
        }

        public override void NoneSpecialRights()
        {
            base.NoneSpecialRights();

            parentTransform[0].gameObject.SetActive(false);
        }
    }
}
