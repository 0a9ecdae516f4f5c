/*
 * View-model contract that exposes the content pages allowed in a tabbed page.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenraLin.Interfaces
{
    public interface IMainTabbedPageViewModel
    {
        IEnumerable<ContentPage> AllowedPages { get; }
    }
}
