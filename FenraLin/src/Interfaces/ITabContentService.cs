/*
 * Contract that returns the allowed pages, each identified by a string.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace FenraLin.Interfaces
{
    public interface ITabContentService
    {
        IEnumerable<string> GetAllowedPages();
    }
}
