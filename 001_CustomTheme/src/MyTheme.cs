/*
 * Declares a Theme subclass with no members beyond an empty constructor.
 */
using Telerik.Windows.Controls;

namespace CustomTheme
{
    public class MyTheme:Theme
    {
        public MyTheme()
        {          
        }
    }
}
