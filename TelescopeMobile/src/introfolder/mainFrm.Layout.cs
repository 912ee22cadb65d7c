/*
 * Builds the whole page in code. It defines shared styles in the page resources, then stacks
 * header counts, a hidden mood question, a grid of menu buttons, a hidden trend list with category
 * filters, an OPEX items list and a footer inside one scroll view. Controls that other page code
 * updates are kept in fields. Handlers are wired as each control is created.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Mobile;
using System.Net.Http;
using ZXing.Common;
using Microcharts;
using SkiaSharp;
using CsvHelper;
using Newtonsoft.Json;
using TelescopeMobile.views.introfolder;

namespace TelescopeMobile.views.introfolder
{
    public partial class mainFrm : ContentPage
    {
        /// <summary>
        /// Not used on this page.
        /// </summary>
        MobileBarcodeScanner scanner;
        HttpClient ghttpClint = null;

        StackLayout stack_main;
        StackLayout stack_header;
        Image jalvelix_img_logo;
        Label txt_title;
        Label txt_checkPerc;
        Label txt_expItms;
        Label txt_allItms;
        Label txt_all_archive;
        Label txt_exp_archive;
        StackLayout stack_mood;
        Label mood_quis;
        StackLayout radioGP;
        RadioButton btn_good;
        RadioButton btn_happy;
        RadioButton btn_down;
        Label txt_moodMSg;
        StackLayout stack_btns;
        Button btn_addtoarchive;
        Button btn_archive;
        Button btn_fridge;
        Button btn_dashboard;
        Button btn_prntqr;
        Button btn_qrstand;
        Button btn_price;
        Button btn_recal;
        Button btn_knowledge;
        Button btn_contact;
        Button btn_manual;
        Button btn_history;
        Button btn_insurance;
        ActivityIndicator activity_trend;
        /// <summary>
        /// A Frame despite its name, it starts hidden along with activity_trend.
        /// </summary>
        Frame stack_trend;
        RadioButton btn_All;
        RadioButton btn_beauty;
        RadioButton btn_Wellness;
        RadioButton btn_FMCG;
        RadioButton btn_Mom;
        RadioButton btn_Medicine;
        Image img_printTopTrend;
        ListView List_trendItems;
        StackLayout stackOpex;
        StackLayout stack_opex_label;
        Button btn_prntOpx;
        StackLayout stack_opex;
        ListView List_storesopx;

        /// <summary>
        /// MenuButton and CategoryButton attach handlers as they create controls. All six category
        /// radios share one handler and one group name, and All starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            Color headerColor = Color.FromHex("#024854");

            // page resources
            var styleButtons = new Style(typeof(Button));
            styleButtons.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            styleButtons.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(15) });
            styleButtons.Setters.Add(new Setter { Property = Button.ContentLayoutProperty, Value = new Button.ButtonContentTypeConverter().ConvertFromInvariantString("top") });
            styleButtons.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 120d });
            styleButtons.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });

            var styleHeaderTitles = new Style(typeof(Label));
            styleHeaderTitles.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            styleHeaderTitles.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label)) });
            styleHeaderTitles.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });

            var styleTitles = new Style(typeof(Label));
            styleTitles.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            styleTitles.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label)) });
            styleTitles.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            styleTitles.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "cairoregular" });

            var resources = new ResourceDictionary();
            resources.Add("style_btns", styleButtons);
            resources.Add("style_txt_header_titles", styleHeaderTitles);
            resources.Add("style_txt_titles", styleTitles);

            BackgroundColor = headerColor;
            Visual = VisualMarker.Material;
            NavigationPage.SetHasNavigationBar(this, false);
            Resources = resources;

            Button MenuButton(string text, EventHandler clicked)
            {
                var button = new Button { Text = text, Style = styleButtons };
                button.Clicked += clicked;
                return button;
            }

            RadioButton CategoryButton(string text, bool isChecked)
            {
                var radio = new RadioButton
                {
                    Content = text,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(RadioButton)),
                    TextColor = Color.Black,
                    IsChecked = isChecked
                };
                radio.CheckedChanged += btn_select_category_CheckedChanged;
                return radio;
            }

            // header
            jalvelix_img_logo = new Image { HeightRequest = 150, WidthRequest = 110 };
            txt_title = new Label
            {
                Text = " ",
                TextColor = Color.White,
                FontFamily = "cairoregular",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center
            };
            txt_checkPerc = new Label { Text = " 0 %", Style = styleTitles };
            txt_expItms = new Label { Text = " ", Style = styleTitles };
            txt_allItms = new Label
            {
                Text = " ",
                Style = styleTitles,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            txt_all_archive = new Label
            {
                Text = "Your archive contain 0 items",
                TextColor = Color.White,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };
            txt_exp_archive = new Label
            {
                Text = "This month 0 expire items",
                TextColor = Color.White,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center
            };

            stack_header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = headerColor,
                Children =
                {
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(10, 30, 0, 0),
                        Padding = 0,
                        Children = { jalvelix_img_logo }
                    },
                    new StackLayout
                    {
                        Margin = new Thickness(0, 10, 20, 0),
                        HorizontalOptions = LayoutOptions.End,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                Children =
                                {
                                    txt_title,
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Horizontal,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                Children =
                                                {
                                                    new Label { Text = "store check", Style = styleHeaderTitles },
                                                    txt_checkPerc
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                Children =
                                                {
                                                    new Label { Text = "expire items", Style = styleHeaderTitles },
                                                    txt_expItms
                                                }
                                            },
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Vertical,
                                                Children =
                                                {
                                                    new Label { Text = "All Items", Style = styleHeaderTitles },
                                                    txt_allItms
                                                }
                                            }
                                        }
                                    },
                                    new StackLayout
                                    {
                                        BackgroundColor = headerColor,
                                        Margin = new Thickness(0, 0, 0, 0),
                                        Children = { txt_all_archive, txt_exp_archive }
                                    }
                                }
                            }
                        }
                    }
                }
            };

            // mood question
            mood_quis = new Label
            {
                Text = "How are you today ?",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.ForestGreen,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            btn_good = new RadioButton { Content = "Good", TextColor = Color.DarkSeaGreen, HorizontalOptions = LayoutOptions.CenterAndExpand };
            btn_good.CheckedChanged += btn_good_CheckedChanged;
            btn_happy = new RadioButton { Content = "I'm happy", TextColor = Color.Orange, HorizontalOptions = LayoutOptions.Start };
            btn_happy.CheckedChanged += btn_happy_CheckedChanged;
            btn_down = new RadioButton { Content = "I'm down", TextColor = Color.DarkSlateGray, HorizontalOptions = LayoutOptions.End };
            btn_down.CheckedChanged += btn_down_CheckedChanged;

            radioGP = new StackLayout
            {
                Padding = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { btn_good, btn_happy, btn_down }
            };
            RadioButtonGroup.SetGroupName(radioGP, "colors");

            txt_moodMSg = new Label
            {
                Text = "",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.DarkSlateGray,
                IsVisible = false,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label))
            };

            stack_mood = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Children =
                {
                    new StackLayout { Children = { mood_quis } },
                    new StackLayout { Children = { radioGP, txt_moodMSg } }
                }
            };

            // menu buttons
            btn_addtoarchive = MenuButton("Add to Archive", btn_additemtoArchive_Clicked);
            btn_archive = MenuButton("Expire Archive", btn_report_Clicked);
            btn_fridge = MenuButton("Fridge Sheet", btn_Refrigerator_Clicked);
            btn_dashboard = MenuButton("Dashboard", btndashboard_Clicked);
            btn_prntqr = MenuButton("Print Qr code", btnprintQRcode_Clicked);
            btn_qrstand = MenuButton("Stand Scan", btn_stand_scan);
            btn_price = MenuButton("Price Tag", btn_price_Clicked);
            btn_recal = MenuButton("Recall", btn_recall_Clicked);
            btn_knowledge = MenuButton("Expire Knowledge", btn_knowledge_Clicked);
            btn_knowledge.IsEnabled = true;
            btn_knowledge.IsVisible = true;
            btn_contact = MenuButton("Feedback", btn_about_Clicked);
            btn_manual = MenuButton("Watch App tutorial", btn_manual_Clicked);
            btn_manual.IsEnabled = true;
            btn_manual.IsVisible = true;
            btn_history = MenuButton("Search History", btn_history_Clicked);
            btn_history.IsVisible = false;
            btn_insurance = MenuButton("Insurance dose", btn_insurance_Clicked);
            btn_insurance.IsVisible = false;

            stack_btns = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(-10),
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Children = { btn_addtoarchive, btn_archive, btn_fridge }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Children = { btn_dashboard, btn_prntqr, btn_qrstand }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Children = { btn_price, btn_recal, btn_knowledge }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        IsVisible = true,
                        Children = { btn_contact, btn_manual, btn_history, btn_insurance }
                    }
                }
            };

            var menuFrame = new Frame
            {
                CornerRadius = 10,
                HasShadow = true,
                Visual = VisualMarker.Default,
                Padding = new Thickness(15),
                Margin = new Thickness(10, -50, 10, 20),
                Content = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 450,
                    Children =
                    {
                        stack_mood,
                        new ScrollView { Content = stack_btns }
                    }
                }
            };

            activity_trend = new ActivityIndicator
            {
                Margin = new Thickness(20),
                Color = Color.White,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            // top trend items
            btn_All = CategoryButton("All", true);
            btn_beauty = CategoryButton("Beauty", false);
            btn_Wellness = CategoryButton("Wellness", false);
            btn_FMCG = CategoryButton("FMCG", false);
            btn_Mom = CategoryButton("Mom and baby", false);
            btn_Medicine = CategoryButton("Medicine", false);

            var categories = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Wrap = FlexWrap.Wrap,
                HeightRequest = 60,
                Children = { btn_All, btn_beauty, btn_Wellness, btn_FMCG, btn_Mom, btn_Medicine }
            };
            RadioButtonGroup.SetGroupName(categories, "categories");

            img_printTopTrend = new Image { Aspect = Aspect.AspectFit };
            var printTrendTap = new TapGestureRecognizer();
            printTrendTap.Tapped += btn_prntTrend_Clicked;
            img_printTopTrend.GestureRecognizers.Add(printTrendTap);

            List_trendItems = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(CreateItemCell)
            };

            stack_trend = new Frame
            {
                CornerRadius = 5,
                IsClippedToBounds = true,
                Margin = new Thickness(10, 5, 10, 0),
                Padding = 0,
                BackgroundColor = Color.White,
                IsVisible = false,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HeightRequest = 600,
                    Children =
                    {
                        new Label
                        {
                            Text = "Top trend expire items for current 3 months",
                            HorizontalTextAlignment = TextAlignment.Center,
                            Margin = new Thickness(0, 10, 0, 0),
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            TextColor = Color.Black,
                            FontFamily = "cairoregular",
                            HorizontalOptions = LayoutOptions.Center
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            Padding = new Thickness(10, 0, 10, 10),
                            Children =
                            {
                                new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Children = { categories }
                                },
                                new StackLayout
                                {
                                    VerticalOptions = LayoutOptions.Center,
                                    HorizontalOptions = LayoutOptions.Center,
                                    Children =
                                    {
                                        img_printTopTrend,
                                        new Label { Text = "Print", HorizontalTextAlignment = TextAlignment.Center, TextColor = Color.White }
                                    }
                                }
                            }
                        },
                        new ScrollView { Content = List_trendItems }
                    }
                }
            };

            // items sent by opex
            btn_prntOpx = new Button
            {
                Text = "Print",
                Margin = new Thickness(130, 0, 130, 0),
                BackgroundColor = Color.LightGray,
                TextColor = Color.Black
            };
            btn_prntOpx.Clicked += btn_prntOpx_Clicked;

            stack_opex_label = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                Children =
                {
                    new Label
                    {
                        Text = "Items sent by OPEX",
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        TextColor = Color.White,
                        FontFamily = "cairoregular",
                        HorizontalOptions = LayoutOptions.Center
                    },
                    btn_prntOpx
                }
            };

            List_storesopx = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };

            stack_opex = new StackLayout
            {
                HeightRequest = 300,
                Children = { new ScrollView { Content = List_storesopx } }
            };

            stackOpex = new StackLayout { Children = { stack_opex_label, stack_opex } };

            var footer = new StackLayout
            {
                Margin = new Thickness(10),
                Children =
                {
                    new Label
                    {
                        Text = "By Sam Carter",
                        HorizontalTextAlignment = TextAlignment.Center,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        TextColor = Color.White,
                        FontFamily = "cairoregular",
                        HorizontalOptions = LayoutOptions.Center
                    }
                }
            };

            stack_main = new StackLayout
            {
                BackgroundColor = headerColor,
                IsVisible = true,
                Children =
                {
                    new ScrollView
                    {
                        Content = new StackLayout
                        {
                            BackgroundColor = Color.LightSlateGray,
                            Children =
                            {
                                stack_header,
                                new StackLayout
                                {
                                    BackgroundColor = headerColor,
                                    HeightRequest = 60,
                                    Margin = new Thickness(0, -10, 0, 0)
                                },
                                menuFrame,
                                activity_trend,
                                stack_trend,
                                stackOpex,
                                footer
                            }
                        }
                    }
                }
            };

            Content = new AbsoluteLayout
            {
                Padding = 0,
                Children = { stack_main }
            };
        }
    }
}
