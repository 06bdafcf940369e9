/*
 * Editor-creatable asset holding the five sprites a task list item swaps between for its claim
 * button and background states.
 */
using UnityEngine;


namespace ValleTra.YKUI
{
    [CreateAssetMenu(menuName = "ValleTra/Lanlario/ TaskSpriteTable ")]
    public class TaskIcoTable : ScriptableObject
    {
        // 任务
        public Sprite TaskGotedNormal;
        public Sprite TaskGotedSelect;
        public Sprite TaskNoGoted;
        public Sprite TaskBackgroundNormal;
        public Sprite TaskBackgroundSelect;
    }
}
