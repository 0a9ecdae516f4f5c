/*
 * Builds a mileage-entry form in code: a header with cancel icon and bound title, rows for type,
 * date, licence plate, start, destination, distance and purpose, then a save button, all stacked
 * in a scrolling StackLayout. InitializeComponent creates every element and binds values and taps
 * to view model properties and commands by name; Prism's autowire attaches the view model. The row
 * builders share one two-row layout with the caption above and the input below. Tapping an entry
 * row moves focus into its input.
 */
using System;
using System.Linq;
using FenraLin.Extensions;
using FenraLin.UserControls;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    public partial class EditMileagePage : StyledPage
    {
        // The elements InitializeComponent builds and other members use.
        private EditMileagePage root;
        private StackLayout mainlayout;
        private ExtEntry licenseplateEntry;

        /// <summary>
        /// All content and the fields are created in InitializeComponent, so the page stays empty
        /// without this call.
        /// </summary>
        public EditMileagePage() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Attached to each CreateEntryRow grid, so the sender is that row; the first ExtEntry or
        /// ExtDateEntry child gets focus, and a row with neither yields null, which the
        /// null-conditional call skips.
        /// </summary>
        private void EntryRowTapped(object o, EventArgs e)
        {
            Grid gridrow = o as Grid;
            if (gridrow != null)
            {
                var entry = gridrow.Children.Where(c => c is ExtEntry 
                                                    || c is ExtDateEntry).FirstOrDefault() as VisualElement;
                entry?.Focus();
            }
        }

        /// <summary>
        /// root is assigned first because the title label binds to it as its source.
        /// </summary>
        private void InitializeComponent()
        {
            root = this;
            SetBinding(TitleProperty, new Binding("Title"));
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = Color.White;
            NavigationPage.SetHasNavigationBar(this, false);

            mainlayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                BackgroundColor = GetResource<Color>("BackgroundColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Header with cancel button and title
            var headerGrid = new Grid
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 1),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 }
                },
                RowDefinitions = { new RowDefinition { Height = 50 } }
            };
            var cancelImage = new Image
            {
                AutomationId = "cancelCommand",
                HorizontalOptions = LayoutOptions.Center,
                Source = "cancel",
                VerticalOptions = LayoutOptions.Center
            };
            var cancelTap = new TapGestureRecognizer();
            cancelTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
            cancelImage.GestureRecognizers.Add(cancelTap);
            headerGrid.Children.Add(cancelImage);

            var titleLabel = new ExtLabel
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetResource<Color>("SecondaryTextColor")
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title", source: root));
            titleLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
            headerGrid.Children.Add(titleLabel);
            mainlayout.Children.Add(headerGrid);

            // Type
            var typeGrid = new Grid
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(18, 14, 18, 14),
                AutomationId = "lookupType",
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 30 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 4
            };
            var typeTap = new TapGestureRecognizer();
            typeTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTypeCommand");
            typeGrid.GestureRecognizers.Add(typeTap);
            typeGrid.Children.Add(CreateCaption("Type", "System.Type"));

            var typeLabel = CreateValueLabel("PrimaryTextColor");
            typeLabel.SetBinding(Label.TextProperty, "SelectedTypeName");
            typeGrid.Children.Add(typeLabel);

            var arrowImage = new Image
            {
                HorizontalOptions = LayoutOptions.Center,
                Source = "arrow",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(arrowImage, 1);
            Grid.SetColumn(arrowImage, 1);
            typeGrid.Children.Add(arrowImage);
            mainlayout.Children.Add(typeGrid);

            // Date
            var datePicker = new ExtDateEntry
            {
                AutomationId = "startDatePicker",
                TextColor = GetResource<Color>("PrimaryTextColor"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            datePicker.SetBinding(DatePicker.DateProperty, "SelectedDate");
            datePicker.SetValue(ExtDateEntry.FontStyleProperty, FontStyleOption.SemiBold);
            mainlayout.Children.Add(CreateEntryRow("Dato", "System.Date", datePicker));

            // Licence plate
            licenseplateEntry = new ExtEntry
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Text,
                BackgroundColor = Color.Transparent,
                TextColor = GetResource<Color>("PrimaryTextColor"),
                Placeholder = TranslateText("Bilens nummerplade", "Mileage.Licenseplateplaceholder")
            };
            licenseplateEntry.SetValue(ExtEntry.FontStyleProperty, FontStyleOption.SemiBold);
            licenseplateEntry.SetBinding(Entry.TextProperty, new Binding("Licenceplate", BindingMode.TwoWay));
            licenseplateEntry.SetValue(ExtEntry.TextSizeProperty, TextSizeOption.FontL);
            mainlayout.Children.Add(CreateEntryRow("Registreringsnummer", "Mileage.Licenseplate", licenseplateEntry));

            // Start and destination
            mainlayout.Children.Add(CreateDestinationRow("Start", "Mileage.Start",
                "Hvor starter turen fra?", "Mileage.StartPlaceholder",
                "StartDestination", "SetStartDestinationCommand", "SetStartDestinationCommandFromLocation"));
            mainlayout.Children.Add(CreateDestinationRow("Destination", "Mileage.Destination",
                "Hvor er turen til?", "Mileage.EndPlaceholder",
                "EndDestination", "SetEndDestinationCommand", "SetEndDestinationCommandFromLocation"));

            // Distance
            var distanceEntry = new ExtEntry
            {
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.Transparent,
                TextColor = GetResource<Color>("PrimaryTextColor"),
                Placeholder = TranslateText("Automatisk udregnet ud fra adresser", "Mileage.DistancePlaceholder")
            };
            distanceEntry.SetValue(ExtEntry.FontStyleProperty, FontStyleOption.SemiBold);
            distanceEntry.SetBinding(Entry.TextProperty, new Binding("TotalDistance", BindingMode.TwoWay));
            distanceEntry.SetValue(ExtEntry.TextSizeProperty, TextSizeOption.FontL);
            mainlayout.Children.Add(CreateEntryRow("Kørte km.", "Mileage.TotalDistance", distanceEntry));

            // Purpose
            var purposeEditor = new ExtEditor
            {
                Keyboard = Keyboard.Text,
                BackgroundColor = Color.Transparent,
                TextColor = GetResource<Color>("PrimaryTextColor"),
                Placeholder = TranslateText("Hvad var turens formål?", "Mileage.PurposePlaceholder"),
                MaxLength = 500,
                AutoSize = EditorAutoSizeOption.TextChanges
            };
            purposeEditor.SetValue(ExtEditor.FontStyleProperty, FontStyleOption.SemiBold);
            purposeEditor.SetBinding(Editor.TextProperty, new Binding("Purpose", BindingMode.TwoWay));
            purposeEditor.SetValue(ExtEditor.TextSizeProperty, TextSizeOption.FontL);
            if (Device.RuntimePlatform == Device.iOS)
                purposeEditor.Margin = new Thickness(-6, -6, 0, 0);
            mainlayout.Children.Add(CreateEntryRow("Formål", "Mileage.Purpose", purposeEditor));

            // Save
            var saveButton = new ExtButton
            {
                Padding = new Thickness(18, 20, 18, 20),
                AutomationId = "saveButton",
                FillColor = GetResource<Color>("PrimaryColor"),
                Text = TranslateText("Gem", "System.Save")
            };
            saveButton.SetBinding(ExtButton.CommandProperty, "SaveCommand");
            saveButton.SetBinding(ExtButton.IsActiveProperty,
                new Binding("HasErrors", converter: GetResource<IValueConverter>("InvertBoolConverter")));
            saveButton.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("HasErrors", converter: GetResource<IValueConverter>("InvertBoolConverter")));
            saveButton.SetValue(ExtButton.TextColorProperty, Color.White);
            mainlayout.Children.Add(saveButton);

            Content = new ScrollView { Content = mainlayout };
        }

        /// <summary>
        /// The 1-unit bottom margin lets the page background show between white rows as a divider;
        /// row 0 holds the caption, row 1 the value.
        /// </summary>
        Grid CreateRowGrid()
        {
            return new Grid
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(18, 14, 18, 14),
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 4
            };
        }

        /// <summary>
        /// The input sits in row 1, column 0, below the caption; the tap targets the whole row so a
        /// tap anywhere focuses the input.
        /// </summary>
        Grid CreateEntryRow(string captionText, string captionToken, View input)
        {
            var grid = CreateRowGrid();
            var tap = new TapGestureRecognizer();
            tap.Tapped += EntryRowTapped;
            grid.GestureRecognizers.Add(tap);
            grid.Children.Add(CreateCaption(captionText, captionToken));

            Grid.SetRow(input, 1);
            grid.Children.Add(input);
            return grid;
        }

        /// <summary>
        /// Unlike entry rows, a tap here runs a bound command, and the star and auto columns leave
        /// room for the crosshair on the right.
        /// </summary>
        Grid CreateDestinationRow(string captionText, string captionToken, string placeholderText, string placeholderToken,
            string path, string command, string locationCommand)
        {
            var grid = CreateRowGrid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, command);
            grid.GestureRecognizers.Add(tap);
            grid.Children.Add(CreateCaption(captionText, captionToken));

            // The placeholder and value labels share row 1, column 0, with visibility bound to the
            // same path through IsNullEmptyConverter and IsNotNullEmptyConverter respectively.
            var placeholderLabel = CreateValueLabel("DarkGreyColor");
            placeholderLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(path, converter: GetResource<IValueConverter>("IsNullEmptyConverter")));
            placeholderLabel.Text = TranslateText(placeholderText, placeholderToken);
            grid.Children.Add(placeholderLabel);

            var valueLabel = CreateValueLabel("PrimaryTextColor");
            valueLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(path, converter: GetResource<IValueConverter>("IsNotNullEmptyConverter")));
            valueLabel.SetBinding(Label.TextProperty, new Binding(path, BindingMode.TwoWay));
            grid.Children.Add(valueLabel);

            var locationFrame = new Frame
            {
                Padding = new Thickness(10, 5, 10, 5),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Content = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "Icon_Crosshair",
                    VerticalOptions = LayoutOptions.Center,
                    InputTransparent = true
                }
            };
            Grid.SetRow(locationFrame, 1);
            Grid.SetColumn(locationFrame, 1);
            // The image is InputTransparent, so taps on it reach this frame's recognizer and run
            // locationCommand rather than the row's command.
            var locationTap = new TapGestureRecognizer();
            locationTap.SetBinding(TapGestureRecognizer.CommandProperty, locationCommand);
            locationFrame.GestureRecognizers.Add(locationTap);
            grid.Children.Add(locationFrame);
            return grid;
        }

        ExtLabel CreateCaption(string text, string token)
        {
            var label = new ExtLabel
            {
                Text = TranslateText(text, token),
                TextColor = GetResource<Color>("PrimaryColor")
            };
            Grid.SetRow(label, 0);
            label.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
            return label;
        }

        ExtLabel CreateValueLabel(string colorKey)
        {
            var label = new ExtLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = GetResource<Color>(colorKey)
            };
            Grid.SetRow(label, 1);
            label.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.SemiBold);
            label.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
            return label;
        }

        /// <summary>
        /// The Translate markup extension is called directly with a null service provider, passing
        /// the text along with its token.
        /// </summary>
        static string TranslateText(string text, string token) =>
            (string)((IMarkupExtension)new Translate { Text = text, Token = token }).ProvideValue(null);

        /// <summary>
        /// Needs Application.Current set and the key present with a value of type T, else the
        /// lookup or cast fails.
        /// </summary>
        static T GetResource<T>(string key) => (T)Application.Current.Resources[key];
    }
}
