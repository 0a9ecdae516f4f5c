/*
 * Prints the page's short class name, then every non-empty AutomationId under its Content, walking
 * LogicalChildren depth first so each element is printed before its own children.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace FenraLin.Helpers
{
    public class AutomationIdHelper
    {
        public static void ListAutomationIdsInChildren(ContentPage page)
        {

            Console.WriteLine("Print AutomationId for " + page.GetType().ToString().Split('.').Last());
            GetAndPrintChildren(page.Content);

        }

        private static void GetAndPrintChildren(Element view)
        {
            if (!string.IsNullOrEmpty(view.AutomationId))
            {
                Console.WriteLine(view.AutomationId);
            }
            foreach (Element c in view.LogicalChildren)
            {
                GetAndPrintChildren(c);
            }
        }
    }
}
