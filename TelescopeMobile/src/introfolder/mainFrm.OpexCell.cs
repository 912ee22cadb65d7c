/*
 * Builds one list-row cell whose text and colours come from bindings on each row's binding
 * context. A rounded frame takes its background from colorItem and holds a horizontal row. On the
 * left is a fixed-width column with item_name_en and GTINorBarcode in small black text. On the
 * right is a teal badge showing RMS and the formatted expDate in white. Each call creates a new,
 * separate tree of views.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.introfolder {
    public partial class mainFrm : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// The object return type fits the Func&lt;object&gt; that a DataTemplate accepts to create
        /// one cell per row.
        /// </summary>
        private object LoadDataTemplate() {
            var itemCell = new ViewCell();

            var itemFrame = new Frame {
                CornerRadius = 5f,
                IsClippedToBounds = true,
                Margin = new Thickness(10, 5, 10, 0),
                Padding = new Thickness(0),
            };
            // Binding paths are plain strings resolved at runtime, so a misspelled or missing
            // property leaves the default value instead of causing a compile error.
            itemFrame.SetBinding(VisualElement.BackgroundColorProperty, "colorItem");

            var nameLabel = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
            };
            nameLabel.SetBinding(Label.TextProperty, "item_name_en");

            var barcodeLabel = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
            };
            barcodeLabel.SetBinding(Label.TextProperty, "GTINorBarcode");

            // The 350-unit width request reserves the left column, and the badge placed after it
            // with End alignment sits to its right.
            var infoLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 350,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            infoLayout.Children.Add(nameLabel);
            infoLayout.Children.Add(barcodeLabel);

            var rmsLabel = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            rmsLabel.SetBinding(Label.TextProperty, "RMS");

            var expDateLabel = new Label {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            // "{00}" is placeholder index 0, so the bound value follows the prefix in its default
            // string form, and null gives an empty label.
            expDateLabel.SetBinding(Label.TextProperty, "expDate", stringFormat: "Expire date {00}");

            // This matches the badge frame's colour, so the frame's padding reads as part of the
            // badge.
            var badgeLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromRgb(60, 116, 128),
                VerticalOptions = LayoutOptions.Center,
            };
            badgeLayout.Children.Add(rmsLabel);
            badgeLayout.Children.Add(expDateLabel);

            // The 3-unit padding on the same teal background forms a thin border around the RMS
            // and expiry lines.
            var badgeFrame = new Frame {
                CornerRadius = 0f,
                IsClippedToBounds = true,
                Padding = new Thickness(3),
                BackgroundColor = Color.FromRgb(60, 116, 128),
                HorizontalOptions = LayoutOptions.End,
                Content = badgeLayout,
            };

            var rowLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
            };
            rowLayout.Children.Add(infoLayout);
            rowLayout.Children.Add(badgeFrame);

            var contentLayout = new StackLayout();
            contentLayout.Children.Add(rowLayout);

            itemFrame.Content = contentLayout;
            // The rounded frame is the cell's root view, so its bound colour fills the whole row.
            itemCell.View = itemFrame;
            return itemCell;
        }
    }
}
