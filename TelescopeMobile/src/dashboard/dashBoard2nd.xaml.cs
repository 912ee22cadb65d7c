/*
 * Store dashboard page that, once built, starts two independent server requests through GetService
 * and fills its controls from the JSON they return. fill_progress reads per-category update counts
 * into six progress bars and a donut chart. getMeta_data reads store card figures into item,
 * expiry and accuracy labels. The buttons open category_show with a fixed category number, or
 * recall_exp_report in mode 1 or 2.
 */
using Microcharts;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using TelescopeMobile.Models;
using TelescopeMobile.services;
using TelescopeMobile.views.recall;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class dashBoard2nd : ContentPage
	{

		/// <summary>
		/// Starts as an empty instance and is replaced by the fetched statistics once fill_progress
		/// gets a response.
		/// </summary>
		static_results showList;
		public dashBoard2nd()
		{
			showList = new static_results();
			InitializeComponent();
			// Both loaders are async void and not awaited, so the constructor returns and sets the
			// title before either response arrives; they need InitializeComponent to have created
			// the controls first.
			fill_progress();
            getMeta_data();
            Title = BaseUri.st_code.ToString() +" " + BaseUri.st_Name;
            
		}

		async void fill_progress()
		{
            // The spinner stays up and the progress stack stays hidden until every bar and the
            // chart have been set.
            acti_indicatore.IsRunning = true; acti_indicatore.IsVisible = true;
			stack_progress.IsVisible = false;

			string json = await new GetService().startGet(BaseUri.st_code.ToString(), "statics/getall/",null);
			// With no response the method stops here, so the spinner keeps running and the bars
			// stay hidden.
			if (json == null)
				return;
			static_results resultList = JsonConvert.DeserializeObject<static_results>(json);
			showList = resultList;



			double percent_qty = 0;

			// When a category has no items, 0 / 0 gives NaN, which the check below turns into
			// "Completed : 0 %" and Progress 0.
			percent_qty = ((Convert.ToDouble(resultList.qty_beauty_updated) / Convert.ToDouble(resultList.qty_beauty)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_beauty.Text = "Completed : 0 %"; 
				progress_beauty.Progress = 0;
			}
			else
			{
				// Rounded to a whole number, so 0.3 % shows as "Completed : 0 %". 37 of 50 updated
				// gives 74 → "74 %" and Progress 0.74.
				title_beauty.Text = "Completed : " + percent_qty.ToString("0")  + " %";
				progress_beauty.Progress = percent_qty / 100;
			}



			// Wellness, FMCG, mom-baby, medicine and backstore repeat the same divide, check and
			// display steps, each reusing percent_qty.
			percent_qty = ((Convert.ToDouble(resultList.qty_wellness_updated) / Convert.ToDouble(resultList.qty_wellness)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_wellness.Text = "Completed : 0 %";
				progress_wellness.Progress = 0;
			}
			else
			{
				title_wellness.Text = "Completed : "+percent_qty.ToString("0") + " %";
				progress_wellness.Progress = percent_qty / 100;
			}


			percent_qty = ((Convert.ToDouble(resultList.qty_FMCG_updated) / Convert.ToDouble(resultList.qty_FMCG)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_fmcg.Text = "Completed : 0 %";
				progress_fmcg.Progress = 0;
			}
			else
			{
				title_fmcg.Text = "Completed : " + percent_qty.ToString("0") + " %";
				progress_fmcg.Progress = percent_qty / 100;
			}


			percent_qty = ((Convert.ToDouble(resultList.qty_MomBaby_updated) / Convert.ToDouble(resultList.qty_MomBaby)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_mombaby.Text = "Completed : 0 %";
				progress_mombaby.Progress = 0;
			}
			else
			{
				title_mombaby.Text = "Completed : " + percent_qty.ToString("0") + " %";
				progress_mombaby.Progress = percent_qty / 100;
			}


			percent_qty = ((Convert.ToDouble(resultList.qty_Med_updated) / Convert.ToDouble(resultList.qty_Med)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_med.Text = "Completed : 0 %";
				progress_medicine.Progress = 0;
			}
			else
			{
				title_med.Text = "Completed : " + percent_qty.ToString("0") + " %";
				progress_medicine.Progress = percent_qty / 100;
			}


			percent_qty = ((Convert.ToDouble(resultList.qty_backstore_updated) / Convert.ToDouble(resultList.qty_backstore)) * 100);
			if (percent_qty == 0 || double.IsNaN(percent_qty))
			{
				title_backstore.Text = "Completed : 0 %";
				progress_backstore.Progress = 0;
			}
			else
			{
				title_backstore.Text = "Completed : " + percent_qty.ToString("0") + " %";
				progress_backstore.Progress = percent_qty / 100;
			}

			// Any exception while building the chart or its labels is swallowed, so the spinner is
			// still hidden afterwards.
			try
			{
				// Donut with two slices: orange for updated stands and white for the rest. For 30
				// updated of 40 stands the slices are 30 and 10 and the centre text reads "75%".
				pieAll.Chart = new PieChart
				{
					Entries = new[]
				 {
					new ChartEntry(resultList.qty_stand_updated_store)
					{
						Color = SKColor.Parse("#ffa000"),

					},
					 new ChartEntry((resultList.qty_stands_store - resultList.qty_stand_updated_store))
					{
						Color = SKColor.Parse("#ffffff"),

					},
				},
					HoleRadius = 0.5f,

				};
				percent_qty = ((Convert.ToDouble(resultList.qty_stand_updated_store) / Convert.ToDouble(resultList.qty_stands_store)) * 100);
				txt_pieAll.Text = percent_qty.ToString("0") + "%";
				txt_percent.Text = "expire update " + percent_qty.ToString("0") + " %";

			}
			catch
			{ }

			acti_indicatore.IsRunning = false;acti_indicatore.IsVisible = false;
			stack_progress.IsVisible = true;
		}

		/// <summary>
		/// Pushes the category page for the given number, awaiting only the navigation itself.
		/// </summary>
		async void serchCat(int catNo)
		{
			await Navigation.PushAsync(new category_show(catNo));
		}



		async void getMeta_data()
		{

			// The request key is the store code followed directly by ph_code, with no separator.
			string json = await new GetService().startGet(BaseUri.st_code.ToString()+BaseUri.ph_code.ToString(), "shelfCom/storeCard/", null);
			if (json == null)
            {
                return;
            }
			category_showlist resultList = JsonConvert.DeserializeObject<category_showlist>(json);

			txt_noitems.Text = "Store items: " + resultList.shelf_itmNo.ToString();
			txt_noExitms.Text = "Expire itms: " + resultList.shelf_expNo.ToString();
			// An accuracy figure over 100 % is possible when the current quantity exceeds the past
			// one; a past quantity of zero shows 0 %.
			double accuracy_p = resultList.shelf_qty_past == 0 ? 0 : (Convert.ToDouble(resultList.shelf_qty_now) / Convert.ToDouble(resultList.shelf_qty_past)) * 100;
			// "F" prints the culture's default number of decimals. For example, 80 now over 64
			// past gives 125, shown as "Accuracy:125.00 %".
			txt_chkAcuurate.Text = "Accuracy:" + accuracy_p.ToString("F") + " %";

		}


		/// <summary>
		/// Numbers by button: beauty 1, FMCG 2, medicine 3, mom-baby 4, wellness 5, backstore 6.
		/// This differs from the order in which fill_progress handles the categories.
		/// </summary>
		private void btn_beauty_Clicked(object sender, EventArgs e)
		{
			serchCat(1);
		}

		private void btn_fmcg_Clicked(object sender, EventArgs e)
		{
			serchCat(2);
		}

		private void btn_wellness_Clicked(object sender, EventArgs e)
		{
			serchCat(5);
		}

		private void btn_mombaby_Clicked(object sender, EventArgs e)
		{
			serchCat(4);
		}

		private void btn_med_Clicked(object sender, EventArgs e)
		{
			serchCat(3);
		}

		private void btn_backstore_Clicked(object sender, EventArgs e)
		{
			serchCat(6);
		}

		/// <summary>
		/// Opens the report in mode 2 from the expiry button; the recall button below uses mode 1.
		/// </summary>
		private async void btn_viewexpirs_Clicked(object sender, EventArgs e)
		{
            await Navigation.PushAsync(new views.recall.recall_exp_report(2));
		}

		private async void btn_recallview_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new recall_exp_report(1));
		}
	}
}
