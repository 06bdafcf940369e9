/*
 * Message payload for a story-graph node in the UI: node type and id, the play block id, and
 * rpage, rblock and rseat values.
 */
namespace IVG
{
    public class QYIVGUIMessageDefine
    {
        public QYIVGUIMessageDefine()
        {
            
        }

        public class StoryGraphNodeUIMsg
        {
            public string type;
            public string id;
            public string playBlockId;
            public string rpage;
            public string rblock;
            public string rseat;
        };
    }

}
