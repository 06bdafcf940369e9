/*
 * Holds six prefixes, each ending in an underscore, so appending a suffix such as "2" to BT_CARD
 * gives "bt_card_2".
 */
namespace ValleTra
{
    class BlcTmplt
    {
        public const string BT_DIAMVIPCASHIER = "bt_DiamvipCashier_";
        public const string BT_VRVIPCASHIER = "bt_VRvipCashier_";
        public const string BT_MORELIST = "bt_moreList_";
        public const string BT_BICARD = "bt_BIcard_";
        public const string BT_CARD = "bt_card_";
        public const string BT_MARKETING = "bt_Marketing_";
    }
}
