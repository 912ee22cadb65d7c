/*
 * Builds the visual tree for one list row as a Xamarin.Forms ViewCell. Its labels and image get
 * their values by binding to named properties of the row's BindingContext. Each call creates new
 * views and shares no state, so every returned cell owns its own controls.
 */
using Microcharts;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.introfolder
{
    public partial class mainFrm : ContentPage
    {
        /// <summary>
        /// The bindings name properties as plain strings, so renaming a property on the bound item
        /// stops it from showing without any compile-time error.
        /// </summary>
        private static ViewCell CreateItemCell()
        {
            var nameLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            nameLabel.SetBinding(Label.TextProperty, "item_name_en");

            var barcodeLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            barcodeLabel.SetBinding(Label.TextProperty, "GTINorBarcode");

            var trendLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // In the format "{00}" the digits are argument index 0, so the bound value is inserted
            // as it is, with no padding; an itemTrend of 5 shows "Trend 5".
            trendLabel.SetBinding(Label.TextProperty, "itemTrend", stringFormat: "Trend {00}");

            var expiryLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center
            };
            expiryLabel.SetBinding(Label.TextProperty, "expDate", stringFormat: "Expire date {00}");

            // The coloured background behind this block keeps the white text of the trend and
            // expiry labels readable.
            var statusLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromRgb(60, 116, 128),
                VerticalOptions = LayoutOptions.Center
            };
            statusLayout.Children.Add(trendLabel);
            statusLayout.Children.Add(expiryLabel);

            // The 350-unit width request holds the name, the barcode and the status block side by
            // side in one horizontal strip.
            var infoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 350d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            infoLayout.Children.Add(nameLabel);
            infoLayout.Children.Add(barcodeLabel);
            infoLayout.Children.Add(statusLayout);

            var itemImage = new Image
            {
                StyleId = "img_item",
                WidthRequest = 100d
            };
            itemImage.SetBinding(Image.SourceProperty, "imageURL");

            // The 3-unit padding on a white background gives the image a thin white border, and
            // clipping keeps the image inside the frame's square corners.
            var imageFrame = new Frame
            {
                CornerRadius = 0f,
                IsClippedToBounds = true,
                Padding = new Thickness(3d),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.End,
                Content = itemImage
            };

            // The info strip sits above the image frame, and End alignment pushes the frame to the
            // right edge.
            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            rowLayout.Children.Add(infoLayout);
            rowLayout.Children.Add(imageFrame);

            // Its black background at 1 unit high draws a rule that separates one row from the
            // next.
            var separator = new Xamarin.Forms.Shapes.Line
            {
                HeightRequest = 1d,
                BackgroundColor = Color.Black
            };

            var cellLayout = new StackLayout();
            cellLayout.Children.Add(rowLayout);
            cellLayout.Children.Add(separator);

            return new ViewCell { View = cellLayout };
        }
    }
}
