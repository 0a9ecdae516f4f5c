using System;
using Essential.Extensions;
using FenraLin.Modules.Home.ViewModels;
using FenraLin.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WootricFeedbackPopup : PopupPage
    {
        /// <summary>
        /// Bound two-way so a binding in the popup's XAML can read the command this constructor
        /// creates.
        /// </summary>
        public static readonly BindableProperty RatingSelectedCommandProperty =
            BindableProperty.Create(nameof(RatingSelectedCommand), typeof(Command<object>), typeof(WootricFeedbackPopup),
                null, BindingMode.TwoWay);

        public WootricFeedbackPopup()
        {
            InitializeComponent();

            // The command parameter is expected to be an array of label ids; every child of
            // RatingsContainer is treated as an ExtLabel. Labels whose ClassId is in the array get
            // a dark green background, the rest are marked unselected.
            RatingSelectedCommand = new Command<object>(selected =>
                {
                    var arr = selected as string[];
                    foreach (var element in RatingsContainer.Children)
                    {
                        var label = element as ExtLabel;
                        if (Array.Exists(arr, e => e.Equals(label.ClassId)))
                        {
                            label.BackgroundColor = Color.DarkGreen;
                        }
                        else
                        {
                            label.IsSelected = false;
                        }
                    }
                }
            );
        }
    }
}
