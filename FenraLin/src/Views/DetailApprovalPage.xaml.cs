/*
 * Builds in code the page for approving or rejecting one registration: a header with a cancel tap,
 * the employee name, a card with type, status, date, user inputs, an optional note and attachment,
 * then the approve and reject buttons and a sync-failure warning. Data and commands come from
 * bindings on the binding context, such as Entry, UserInputs, ShowHasFile and the command
 * properties. The constructor runs InitializeComponent, which sets the stored fields. Each user
 * input is rendered by InputTemplateLoader.
 */
using System.Collections.Generic;
using FenraLin.Extensions;
using FenraLin.UserControls;
using Syncfusion.XForms.Cards;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace FenraLin.Views
{
    public partial class DetailApprovalPage : StyledPage
    {
        // The elements InitializeComponent builds and keeps.
        private BoxView Divider;
        private Image AttachmentType;
        private Grid Attachment;
        private ExtButton RejectButton;

        public DetailApprovalPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the token and text on a new Translate extension and casts its ProvideValue result
        /// to string, passing a null service provider.
        /// </summary>
        private static string Translated(string token, string text)
        {
            return (string)((IMarkupExtension)new Translate
            {
                Text = text,
                Token = token
            }).ProvideValue(null);
        }

        /// <summary>
        /// Reads the application's dictionary directly, so a missing key or a value of another type
        /// throws while the page is being built.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Sets only the font style, and each caller sets the rest.
        /// </summary>
        private static ExtLabel CreateLabel(FontStyleOption fontStyle)
        {
            var label = new ExtLabel();
            label.SetValue(ExtLabel.FontStyleProperty, fontStyle);
            return label;
        }

        private void InitializeComponent()
        {
            Title = Translated("ApprovalPage.ApproveRegistration", "Godkend registrering");
            NavigationPage.SetHasNavigationBar(this, false);

            // Header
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

            var headerLabel = CreateLabel(FontStyleOption.SemiBold);
            Grid.SetColumn(headerLabel, 1);
            headerLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            headerLabel.Text = Translated("ApprovalPage.ApproveRegistration", "Godkend registrering");
            headerLabel.TextColor = Resource<Color>("SecondaryTextColor");
            headerLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXL);

            var header = new Grid
            {
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 50 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 50 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 }
                }
            };
            header.Children.Add(cancelImage);
            header.Children.Add(headerLabel);

            // Employee name
            var nameLabel = CreateLabel(FontStyleOption.SemiBold);
            nameLabel.HorizontalOptions = LayoutOptions.Start;
            nameLabel.Margin = new Thickness(10, 0, 10, 10);
            nameLabel.SetBinding(Label.TextProperty, new Binding("Entry", converter: Resource<IValueConverter>("EmployeeRegistrationNameConverter")));
            nameLabel.TextColor = Resource<Color>("PrimaryTextColor");
            nameLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXL);

            // Registration type and status
            var typeLabel = CreateLabel(FontStyleOption.SemiBold);
            typeLabel.SetBinding(Label.TextProperty, "Entry.TypeName");
            typeLabel.HorizontalTextAlignment = TextAlignment.Center;
            typeLabel.TextColor = Resource<Color>("PrimaryTextColor");
            typeLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);

            var statusIcon = new Image { HeightRequest = 15, WidthRequest = 15 };
            Grid.SetColumn(statusIcon, 1);
            statusIcon.SetBinding(Image.SourceProperty, new Binding("Entry", converter: Resource<IValueConverter>("EntryStatusToIconConverter")));

            var statusLabel = CreateLabel(FontStyleOption.SemiBold);
            Grid.SetColumn(statusLabel, 2);
            statusLabel.HorizontalOptions = LayoutOptions.Start;
            statusLabel.SetBinding(Label.TextProperty, new Binding("Entry", converter: Resource<IValueConverter>("EntryToStatusConverter"), converterParameter: "texts"));
            statusLabel.TextColor = Resource<Color>("SecondaryTextColor");
            statusLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var statusGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            statusGrid.Children.Add(statusIcon);
            statusGrid.Children.Add(statusLabel);

            var divider = new BoxView
            {
                Margin = new Thickness(-25, 0, -25, 0),
                Style = Resource<Style>("horizontalOverlayDivider")
            };
            Divider = divider;

            // Date
            var calendarIcon = new Image
            {
                HeightRequest = 15,
                Source = "calendar",
                WidthRequest = 15
            };
            Grid.SetColumn(calendarIcon, 0);
            IconTintColorEffect.SetTintColor(calendarIcon, Resource<Color>("primary-blue"));

            var dateTitle = CreateLabel(FontStyleOption.Regular);
            Grid.SetColumn(dateTitle, 1);
            dateTitle.Text = Translated("System.Date", "Dato");
            dateTitle.TextColor = Resource<Color>("primary-blue");
            dateTitle.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var dateLabel = CreateLabel(FontStyleOption.Light);
            Grid.SetColumn(dateLabel, 1);
            Grid.SetRow(dateLabel, 1);
            dateLabel.SetBinding(Label.TextProperty, new Binding("Entry", converter: Resource<IValueConverter>("EntryToIntervalConverter")));
            dateLabel.TextColor = Resource<Color>("PrimaryTextColor");
            dateLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var dateGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            dateGrid.Children.Add(calendarIcon);
            dateGrid.Children.Add(dateTitle);
            dateGrid.Children.Add(dateLabel);

            // User inputs
            var userInputs = new StackLayout();
            userInputs.SetBinding(BindableLayout.ItemsSourceProperty, "UserInputs");
            var userInputTemplate = new InputTemplateLoader { parentValues = new object[] { userInputs, this } };
            BindableLayout.SetItemTemplate(userInputs, new DataTemplate(userInputTemplate.LoadDataTemplate));

            // Note
            var noteIcon = new Image
            {
                HeightRequest = 10,
                Source = "comment",
                WidthRequest = 15
            };
            Grid.SetColumn(noteIcon, 0);
            IconTintColorEffect.SetTintColor(noteIcon, Resource<Color>("primary-blue"));

            var noteTitle = CreateLabel(FontStyleOption.Regular);
            Grid.SetColumn(noteTitle, 1);
            noteTitle.Text = Translated("System.Note", "Note");
            noteTitle.TextColor = Resource<Color>("primary-blue");
            noteTitle.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var noteLabel = CreateLabel(FontStyleOption.Light);
            Grid.SetColumn(noteLabel, 1);
            Grid.SetRow(noteLabel, 1);
            noteLabel.SetBinding(Label.TextProperty, "Entry.Remark");
            noteLabel.TextColor = Resource<Color>("PrimaryTextColor");
            noteLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var noteGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            noteGrid.SetBinding(IsVisibleProperty, new Binding("Entry.Remark", converter: Resource<IValueConverter>("IsNotNullEmptyConverter")));
            noteGrid.Children.Add(noteIcon);
            noteGrid.Children.Add(noteTitle);
            noteGrid.Children.Add(noteLabel);

            // Attachment
            var fileAttachedLabel = CreateLabel(FontStyleOption.SemiBold);
            Grid.SetRow(fileAttachedLabel, 2);
            fileAttachedLabel.Margin = new Thickness(0, 15, 0, 0);
            fileAttachedLabel.SetBinding(IsVisibleProperty, "ShowHasFile");
            fileAttachedLabel.Text = Translated("File.Attached", "Fil vedhæftet");
            fileAttachedLabel.TextColor = Resource<Color>("PrimaryColor");

            var attachmentType = new Image();
            Grid.SetRow(attachmentType, 0);
            Grid.SetColumn(attachmentType, 0);
            attachmentType.SetBinding(Image.SourceProperty, "Attachment.Source");
            AttachmentType = attachmentType;

            var attachmentName = CreateLabel(FontStyleOption.SemiBold);
            Grid.SetRow(attachmentName, 0);
            Grid.SetColumn(attachmentName, 1);
            attachmentName.SetBinding(Label.TextProperty, "Attachment.Name");
            attachmentName.TextColor = Resource<Color>("SecondaryTextColor");
            attachmentName.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);

            var attachment = new Grid
            {
                ColumnSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = 24 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 24 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            attachment.SetBinding(IsVisibleProperty, "ShowHasFile");
            Grid.SetRow(attachment, 3);
            var attachmentTap = new TapGestureRecognizer();
            attachmentTap.SetBinding(TapGestureRecognizer.CommandProperty, "OpenAttachmentCommand");
            attachment.GestureRecognizers.Add(attachmentTap);
            attachment.Children.Add(attachmentType);
            attachment.Children.Add(attachmentName);
            Attachment = attachment;

            // Card
            var cardContent = new StackLayout
            {
                Padding = new Thickness(30, 20)
            };
            cardContent.Children.Add(typeLabel);
            cardContent.Children.Add(statusGrid);
            cardContent.Children.Add(divider);
            cardContent.Children.Add(dateGrid);
            cardContent.Children.Add(userInputs);
            cardContent.Children.Add(noteGrid);
            cardContent.Children.Add(fileAttachedLabel);
            cardContent.Children.Add(attachment);

            var card = new SfCardView();
            card.SetBinding(SfCardView.IndicatorColorProperty, new Binding("Entry", converter: Resource<IValueConverter>("EntryToColorConverter"), converterParameter: "true"));
            card.Margin = new Thickness(-6);
            card.HasShadow = true;
            card.CornerRadius = new Thickness(10);
            card.IndicatorThickness = 20;
            card.IndicatorPosition = IndicatorPosition.Top;
            card.Content = cardContent;

            var cardContainer = new PancakeView
            {
                BackgroundColor = Color.White,
                Shadow = Resource<DropShadow>("DropShadow"),
                Style = Resource<Style>("DefaultPancake"),
                VerticalOptions = LayoutOptions.End,
                Content = card
            };

            // Buttons
            var rejectButton = new ExtButton
            {
                Margin = new Thickness(0, 0, 5, 0),
                AutomationId = "rejectButton",
                FillColor = Resource<Color>("primary-red"),
                Text = Translated("Registrations.Reject", "Afvis")
            };
            rejectButton.SetBinding(ExtButton.CommandProperty, "RejectCommand");
            rejectButton.SetBinding(ExtButton.IsActiveProperty, "CanPerformActionOnRegistration");
            rejectButton.SetBinding(IsEnabledProperty, "CanPerformActionOnRegistration");
            rejectButton.SetBinding(IsVisibleProperty, "ShowButtons");
            rejectButton.SetValue(ExtButton.TextColorProperty, Color.White);
            RejectButton = rejectButton;

            var approveButton = new ExtButton
            {
                Margin = new Thickness(5, 0, 0, 0),
                AutomationId = "saveButton",
                FillColor = Resource<Color>("primary-green"),
                Text = Translated("Registrations.Approve", "Godkend")
            };
            Grid.SetColumn(approveButton, 1);
            approveButton.SetBinding(ExtButton.IsActiveProperty, "CanPerformActionOnRegistration");
            approveButton.SetBinding(IsEnabledProperty, "CanPerformActionOnRegistration");
            approveButton.SetBinding(IsVisibleProperty, "ShowButtons");
            approveButton.SetBinding(ExtButton.CommandProperty, "SaveCommand");
            approveButton.SetValue(ExtButton.TextColorProperty, Color.White);

            var buttons = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 }
                }
            };
            buttons.Children.Add(rejectButton);
            buttons.Children.Add(approveButton);

            // Sync failure warning
            var warningImage = new Image
            {
                HeightRequest = 24,
                Source = "warning",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var warningStack = new StackLayout();
            Grid.SetRowSpan(warningStack, 2);
            warningStack.Children.Add(warningImage);

            var syncFailureLabel = new ExtLabel
            {
                LineHeight = 1.2,
                TextColor = Resource<Color>("SecondaryTextColor")
            };
            Grid.SetColumn(syncFailureLabel, 1);
            syncFailureLabel.SetBinding(Label.TextProperty, "Entry.SyncFailureMessage");

            var syncFailureGrid = new Grid
            {
                Padding = new Thickness(15, 10, 30, 10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 45 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 6
            };
            syncFailureGrid.Children.Add(warningStack);
            syncFailureGrid.Children.Add(syncFailureLabel);

            var syncFailure = new PancakeView
            {
                Margin = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.White,
                CornerRadius = 10,
                Border = new Border
                {
                    Thickness = 1,
                    Color = Resource<Color>("orange-70")
                },
                Shadow = new DropShadow
                {
                    BlurRadius = 3,
                    Color = Resource<Color>("orange-70")
                },
                Content = syncFailureGrid
            };
            syncFailure.SetBinding(IsVisibleProperty, new Binding("Entry.SyncFailureMessage", converter: Resource<IValueConverter>("IsNotNullEmptyConverter")));

            // Page
            var body = new StackLayout
            {
                Margin = new Thickness(20, 10, 20, 0)
            };
            body.Children.Add(nameLabel);
            body.Children.Add(cardContainer);
            body.Children.Add(buttons);
            body.Children.Add(syncFailure);

            var pageStack = new StackLayout();
            pageStack.Children.Add(header);
            pageStack.Children.Add(body);

            Content = new ContentView
            {
                Content = new ScrollView
                {
                    Content = pageStack
                }
            };
        }

        private sealed class InputTemplateLoader
        {
            /// <summary>
            /// The elements around the item template, nearest first, whose resources are searched
            /// before the application's.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// The DataTemplate calls this for each item in UserInputs. The icon sits in column 0,
            /// with the name above the value in column 1. The "." bindings pass the whole item to
            /// the converters.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid { Margin = new Thickness(0, 15, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var icon = new Image { HeightRequest = 10 };
                Grid.SetColumn(icon, 0);
                icon.SetBinding(Image.SourceProperty, new Binding(".", converter: (IValueConverter)FindResource("EmployeeRegistrationInputToImage")));
                icon.WidthRequest = 15;
                icon.SetValue(IconTintColorEffect.TintColorProperty, (Color)FindResource("primary-blue"));
                grid.Children.Add(icon);

                var nameLabel = new ExtLabel();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Regular);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: (IValueConverter)FindResource("StartWithUpperConverter")));
                nameLabel.TextColor = (Color)FindResource("primary-blue");
                nameLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                grid.Children.Add(nameLabel);

                var valueLabel = new ExtLabel();
                Grid.SetColumn(valueLabel, 1);
                Grid.SetRow(valueLabel, 1);
                valueLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Light);
                valueLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("EmployeeRegistrationInputConverter")));
                valueLabel.TextColor = (Color)FindResource("PrimaryTextColor");
                valueLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontM);
                grid.Children.Add(valueLabel);

                return grid;
            }

            /// <summary>
            /// Looks in each entry of parentValues in order, skipping any that isn't a
            /// VisualElement or has no Resources, then in the application's resources, so the first
            /// match wins. With parentValues of {userInputs, page}, a key defined only on the page
            /// is taken from the page. A key found nowhere throws KeyNotFoundException.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                var application = Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var applicationValue))
                {
                    return applicationValue;
                }

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
