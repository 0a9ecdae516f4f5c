/*
 * Builds, in code, a popup card that slides in from the bottom and asks for a 0–10 recommendation
 * rating, with a hidden comment editor and submit button below it. InitializeComponent builds the
 * view tree and binds each rating label's tap to RatingSelectedCommand, passing the label's number
 * as a string. OnSelectedRating highlights the tapped label and writes the rating to the view
 * model. On the first rating it reveals the comments section by animating its height up from zero.
 * The close, comment and submit controls bind to the view model, and the popup's animation-end
 * hooks forward to its OnAppearing and OnDisappearing.
 */
#pragma warning disable CC0022 // Should dispose object
using System;
using System.Linq;
using FenraLin.ViewModels;
using Prism.Mvvm;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace FenraLin.UserControls.Dialog {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WootricFeedbackPopup : PopupPage {
        // The elements InitializeComponent builds and other members use.
        private WootricFeedbackPopup ThisWootricFeedbackPopup;
        private StackLayout Ranking;
        private Grid RatingsContainer;
        private ExtLabel ratingLabel0, ratingLabel1, ratingLabel2, ratingLabel3, ratingLabel4, ratingLabel5, ratingLabel6, ratingLabel7, ratingLabel8, ratingLabel9, ratingLabel10;
        private StackLayout CommentsLayout;
        private StackLayout CommentsScrollView;

        /// <summary>
        /// Holds the command that every rating label's tap binds to, with this page as the binding
        /// source.
        /// </summary>
        public static readonly BindableProperty RatingSelectedCommandProperty =
            BindableProperty.Create(nameof(RatingSelectedCommand), typeof(Command<object>), typeof(WootricFeedbackPopup),
                null, BindingMode.TwoWay);

        public Command<object> RatingSelectedCommand {
            get {
                return (Command<object>)GetValue(RatingSelectedCommandProperty);
            }
            set {
                SetValue(RatingSelectedCommandProperty, value);
            }
        }

        private bool _hasAnimatedIn;

        public WootricFeedbackPopup() {
            InitializeComponent();
            // The command is set after the labels exist; their bindings read this property, so
            // they pick up the new value.
            RatingSelectedCommand = new Command<object>(OnSelectedRating);
        }

        private void OnSelectedRating(object s) {
            // Children keep insertion order 0 to 10, so list index equals rating: tapping "7"
            // gives Convert.ToInt16("7") = 7, which selects ratingLabel7.
            var labelsInRating = RatingsContainer.Children.Where(c => c is ExtLabel).ToList();

            // Resets every label to the unselected colours so that only the tapped one stays
            // highlighted.
            foreach (var labelInRating in labelsInRating) {
                var label = (ExtLabel)labelInRating;
                label.BackgroundColor = (Color)Application.Current.Resources["blue-05"];
                label.TextColor = (Color)Application.Current.Resources["primary-blue"];
            }

            labelsInRating[Convert.ToInt16(s)].BackgroundColor = (Color)Application.Current.Resources["primary-blue"];
            ((ExtLabel)labelsInRating[Convert.ToInt16(s)]).TextColor = Color.White;

            ForceLayout();

            ((WootricFeedbackPopupViewModel)BindingContext).Rating = Convert.ToInt16(s);

            // Later taps only recolour the labels; the comments reveal runs once.
            if (!_hasAnimatedIn)
                AnimateInBottomHalf();
        }

        void AnimateInBottomHalf() {
            _hasAnimatedIn = true;

            // The container's HeightRequest is 0 and it clips its content, so the inner layout is
            // measured directly with a loose 1000×1000 bound to get the target height.
            var finalHeight = CommentsLayout.Measure(1000, 1000, MeasureFlags.IncludeMargins).Request.Height;
            var sizeAnimation = new Animation(v => CommentsScrollView.HeightRequest = v, 0, finalHeight, Easing.CubicInOut);
            sizeAnimation.Commit(this, "animateInComments", length: 1000, rate: Views.AnimationData.FrameRate);
        }

        /// <summary>
        /// The rating grid has 11 equal columns whose index is the rating. CommentsScrollView
        /// starts at height 0 and clipped, which keeps the comments hidden until the reveal
        /// animation runs.
        /// </summary>
        private void InitializeComponent()
        {
            ThisWootricFeedbackPopup = this;
            ViewModelLocator.SetAutowireViewModel(this, true);

            Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Left,
                DurationIn = 400,
                DurationOut = 300,
                HasBackgroundAnimation = true
            };

            var header = new Grid();
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(32) });

            var titleLabel = new ExtLabel
            {
                WidthRequest = 300,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "👋 Hi there, quick question"
            };
            Grid.SetColumn(titleLabel, 0);
            titleLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);
            titleLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
            header.Children.Add(titleLabel);

            var closeImage = new Image
            {
                Source = ImageSource.FromFile("cancel"),
                WidthRequest = 32,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(closeImage, 1);
            var closeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CloseCommand"));
            closeImage.GestureRecognizers.Add(closeTap);
            header.Children.Add(closeImage);

            var questionLabel = new ExtLabel
            {
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "How likely are you to recommend My Galbemex to others?"
            };
            questionLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);

            RatingsContainer = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 2,
                RowSpacing = 0
            };
            for (var column = 0; column <= 10; column++)
            {
                RatingsContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            ratingLabel0 = CreateRatingLabel(0);
            ratingLabel1 = CreateRatingLabel(1);
            ratingLabel1.HeightRequest = 64;
            ratingLabel2 = CreateRatingLabel(2);
            ratingLabel3 = CreateRatingLabel(3);
            ratingLabel4 = CreateRatingLabel(4);
            ratingLabel5 = CreateRatingLabel(5);
            ratingLabel6 = CreateRatingLabel(6);
            ratingLabel7 = CreateRatingLabel(7);
            ratingLabel8 = CreateRatingLabel(8);
            ratingLabel9 = CreateRatingLabel(9);
            ratingLabel10 = CreateRatingLabel(10);

            RatingsContainer.Children.Add(ratingLabel0);
            RatingsContainer.Children.Add(ratingLabel1);
            RatingsContainer.Children.Add(ratingLabel2);
            RatingsContainer.Children.Add(ratingLabel3);
            RatingsContainer.Children.Add(ratingLabel4);
            RatingsContainer.Children.Add(ratingLabel5);
            RatingsContainer.Children.Add(ratingLabel6);
            RatingsContainer.Children.Add(ratingLabel7);
            RatingsContainer.Children.Add(ratingLabel8);
            RatingsContainer.Children.Add(ratingLabel9);
            RatingsContainer.Children.Add(ratingLabel10);

            var ratingsFrame = new PancakeView
            {
                CornerRadius = new CornerRadius(5),
                HeightRequest = 34,
                Margin = new Thickness(0, 8, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = GetResource<Color>("primary-blue"),
                Border = new Border
                {
                    Color = Color.FromHex("#007ACA"),
                    Thickness = 2
                },
                Content = RatingsContainer
            };

            var scaleLegend = new Grid
            {
                Margin = new Thickness(0, 0),
                RowSpacing = 0
            };
            scaleLegend.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scaleLegend.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            scaleLegend.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            scaleLegend.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var notLikelyLabel = new ExtLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = GetResource<Color>("LightGreyColor"),
                Text = "Not Likely"
            };
            Grid.SetRow(notLikelyLabel, 0);
            Grid.SetColumn(notLikelyLabel, 0);
            notLikelyLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXS);
            scaleLegend.Children.Add(notLikelyLabel);

            var veryLikelyLabel = new ExtLabel
            {
                Text = "Very Likely",
                TextColor = GetResource<Color>("LightGreyColor"),
                HorizontalTextAlignment = TextAlignment.End
            };
            Grid.SetRow(veryLikelyLabel, 0);
            Grid.SetColumn(veryLikelyLabel, 1);
            veryLikelyLabel.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontXS);
            scaleLegend.Children.Add(veryLikelyLabel);

            Ranking = new StackLayout
            {
                Margin = new Thickness(20, 20, 20, 0)
            };
            Ranking.Children.Add(header);
            Ranking.Children.Add(questionLabel);
            Ranking.Children.Add(ratingsFrame);
            Ranking.Children.Add(scaleLegend);

            var thanksLabel = new ExtLabel
            {
                TextColor = GetResource<Color>("PrimaryTextColor"),
                Text = "Thank you for your opinion! 😊"
            };
            thanksLabel.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);

            var commentEditor = new ExtEditor
            {
                DisableAutoScroll = true,
                HeightRequest = 50,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(10),
                Placeholder = "Would you like to elaborate on your rating to let us know how we can improve? 🙏"
            };
            commentEditor.SetValue(ExtEditor.TextSizeProperty, TextSizeOption.FontS);
            commentEditor.SetBinding(Editor.TextProperty, new Binding("FeedbackComment"));

            var commentFrame = new PancakeView
            {
                Margin = new Thickness(0),
                CornerRadius = new CornerRadius(5),
                BackgroundColor = Color.FromHex("#E6E6E6"),
                Content = commentEditor
            };

            var submitButton = new ExtButton
            {
                Style = GetResource<Style>("PrimaryButton")
            };
            submitButton.SetValue(ExtButton.TextProperty, "Submit Feedback");
            submitButton.SetValue(ExtButton.ShadowColorProperty, Color.Transparent);
            submitButton.SetBinding(ExtButton.CommandProperty, new Binding("SubmitCommand"));

            CommentsLayout = new StackLayout
            {
                Margin = new Thickness(20, 0, 20, 20)
            };
            CommentsLayout.Children.Add(thanksLabel);
            CommentsLayout.Children.Add(commentFrame);
            CommentsLayout.Children.Add(submitButton);

            CommentsScrollView = new StackLayout
            {
                IsClippedToBounds = true,
                HeightRequest = 0
            };
            CommentsScrollView.Children.Add(CommentsLayout);

            var cardContent = new StackLayout();
            cardContent.Children.Add(Ranking);
            cardContent.Children.Add(CommentsScrollView);

            var card = new PancakeView
            {
                CornerRadius = new CornerRadius(20),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10),
                Shadow = new DropShadow
                {
                    BlurRadius = 32f,
                    Offset = new Point(0, 0)
                },
                Content = cardContent
            };

            var root = new StackLayout();
            root.Children.Add(card);

            Content = root;
        }

        private ExtLabel CreateRatingLabel(int rating)
        {
            var label = new ExtLabel
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResource<Color>("blue-05"),
                TextColor = GetResource<Color>("primary-blue"),
                Text = rating.ToString()
            };
            // The column index must match the rating so that list order and tap parameter agree.
            Grid.SetColumn(label, rating);
            label.SetValue(ExtLabel.AlignStyleProperty, AlignStyleOption.Center);
            label.SetValue(ExtLabel.TextSizeProperty, TextSizeOption.FontL);
            label.SetValue(ExtLabel.FontStyleProperty, FontStyleOption.Bold);

            var tap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1,
                CommandParameter = rating.ToString()
            };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RatingSelectedCommand", source: this));
            label.GestureRecognizers.Add(tap);

            return label;
        }

        /// <summary>
        /// The cast is unchecked, so the key must exist and hold a T.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        protected override void OnAppearingAnimationEnd()
        {
            Content.Focus();
            base.OnAppearingAnimationEnd();
            var vm = (WootricFeedbackPopupViewModel)BindingContext;
            // The view model is notified only after the appear animation and focus have finished.
            vm.OnAppearing();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            base.OnDisappearingAnimationEnd();
            var vm = (WootricFeedbackPopupViewModel)BindingContext;
            vm.OnDisappearing();
        }
    }
}
#pragma warning restore CC0022 // Should dispose object
