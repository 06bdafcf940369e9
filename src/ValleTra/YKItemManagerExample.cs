/*
 * A concrete item manager that adds nothing to the base pooling and layout.
 */
using ValleTra;
namespace ValleTra {
    //实例化所有的item
    public class YKItemManagerExample : YKItemManager{
        public YKItemManagerExample() {
        }
    }
}
