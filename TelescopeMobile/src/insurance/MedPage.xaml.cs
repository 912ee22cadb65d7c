/*
 * Code-behind for a medicine dose page. It loads the medicine list into the shared static
 * BaseUri.medicineList, filters it by category into the list view, and lets the user pick a
 * medicine from the list, by a numeric barcode or by a name search. For the chosen medicine it
 * sends the units, days and insurance choice to the "insu/calcDose/" service and shows the
 * returned quantity. The category radio handlers and clearAllBox reset the selection, so any code
 * that needs the selection must set it again after them.
 */
using insuServicePrj.models;
using insuServicePrj.service;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TelescopeMobile.services;
using BaseUri = insuServicePrj.service.BaseUri;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.views.insurance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedPage : ContentPage
    {

        /// <summary>
        /// The medicine that calculateDose works on. clearAllBox nulls it, and every category
        /// switch calls clearAllBox.
        /// </summary>
        fileDbModel _selectedItem=null;
        /// <summary>
        /// The list currently shown for the category. Barcode lookups only match inside this list,
        /// not the full medicine list.
        /// </summary>
        List<fileDbModel> _subMedList = new List<fileDbModel>();

        public MedPage()
        {
            InitializeComponent();
            // The list must be loaded before prepareList runs, because prepareList reads it.
            BaseUri.medicineList = new readMedicinceList().medicineList();
            prepareList("insulin");
        }

        /// <summary>
        /// Fire-and-forget: callers do not await it, and the service result is written straight
        /// into txt_quantity.
        /// </summary>
        async void calculateDose()
        {

            if (_selectedItem == null)
            {
                return;
            }
            string _rms = "", _units = "";
            _rms = _selectedItem.rms.ToString();
                  _units = txt_freq.Text;
            // An emptied or non-numeric units field calculates nothing.
            if (!double.TryParse(_units ?? "0", out double units))
            {
                return;
            }
            string _days = txt_days.Text;
            string _is_insurance = "false";
            if (radio_Bupa.IsChecked)
            {
                _is_insurance = "true";
            }
            // Drops taken in both eyes or ears count twice. For example, 2 units becomes 4.
            if (_selectedItem.medicine_type == "drops"&&both_eyes_ears.IsChecked)
            {
                units = units * 2;
            }
            // The query is comma-joined as rms,units,days,insurance. For example, rms 123, 4
            // units, days "7" and the insurance option unchecked give "123,4,7,false". Days are
            // sent as typed, so an empty days field gives an empty segment.
            string _query = _rms +","+ units.ToString() +","+ _days + ","+ _is_insurance;
            string _quantity = await new GetService().startGet(_query, "insu/calcDose/", null);
            txt_quantity.Text = _quantity;

        }

        /// <summary>
        /// The day choices depend on the medicine type. For tablets and antibiotics with units of
        /// 28, the choices are 7, 9, 14 (28 divided by 4, 3 and 2, floored), then 28, 56, 84, 112,
        /// 140 and 168. The divided choices are added only when units exceed 6.
        /// </summary>
        void fill_picker()
        {
            if (_selectedItem == null)
            {
                return;
            }
            // Clearing first stops choices from an earlier medicine from piling up.
            picker_days.Items.Clear();
            picker_days.Title = _selectedItem.FreqType;
            if (_selectedItem.medicine_type == "tablet" || _selectedItem.medicine_type == "antibiotic")
            {
                if (_selectedItem.units > 6)
                {
                    picker_days.Items.Add(Math.Floor(_selectedItem.units / 4).ToString());
                    picker_days.Items.Add(Math.Floor(_selectedItem.units / 3).ToString());
                    picker_days.Items.Add(Math.Floor(_selectedItem.units / 2).ToString());
                }
                picker_days.Items.Add(_selectedItem.units.ToString());
                picker_days.Items.Add((_selectedItem.units * 2).ToString());
                picker_days.Items.Add((_selectedItem.units * 3).ToString());
                picker_days.Items.Add((_selectedItem.units * 4).ToString());
                picker_days.Items.Add((_selectedItem.units * 5).ToString());
                picker_days.Items.Add((_selectedItem.units * 6).ToString());
            }
           
           // Insulin gets fixed day counts that are multiples of seven.
           if(_selectedItem.medicine_type == "insulin")
            {
               picker_days.Items.Add("7");
                picker_days.Items.Add("14");
                picker_days.Items.Add("28");
                picker_days.Items.Add("56");
                picker_days.Items.Add("84");
            }

            if (_selectedItem.medicine_type == "drops")
            {
                // Drops get every day count from 1 to 84.
                for (int i = 1; i < 85; i++)
                {
                    picker_days.Items.Add(i.ToString());
                }
            }

        }
          void prepareList(string _type)
        {
            // Filters by exact type and sorts by English name. The result becomes both the shown
            // list and the scope for barcode lookups.
            _subMedList = (from _sub in BaseUri.medicineList.ToList()
                                  where _sub.medicine_type == _type
                                  orderby _sub.english_description
                                  select _sub).ToList();
            med_listview.ItemsSource = _subMedList;

        }

        private async void btn_itemscan_Clicked(object sender, EventArgs e)
        {
            // Blank or whitespace input never starts a lookup.
            if (!string.IsNullOrWhiteSpace(txt_itembarcodeEntry.Text))
            {
                getInfo(txt_itembarcodeEntry.Text);
            }

        }
         async void getInfo(string _itemsrch)
        {
            try
            {
                // Used only as a numeric test. Text that is not a number throws FormatException
                // and goes to the name search below.
                Convert.ToDouble(_itemsrch);
                string _jsonResult=await new GetService().startGet(_itemsrch, "itemlookup/srch/", null);
                if (!string.IsNullOrWhiteSpace(_jsonResult))
                {
                    item_data _item = JsonConvert.DeserializeObject<item_data>(_jsonResult);
                    // Matches the scanned item's rms_code only within the current list.
                    List<fileDbModel> subList = _subMedList.Where(i => i.rms == _item.rms_code).ToList();
                    if (subList.Count > 1)
                    {
                        // Several matches are shown for the user to choose from, but _subMedList
                        // stays unchanged.
                        med_listview.ItemsSource = subList;
                        txt_itembarcodeEntry.Text = null;
                        return;
                    }

                    if (subList.Count == 1)
                    {
                        // A single match is selected directly, without ItemSelected. The fields
                        // are not cleared and the search text stays in place.
                        _selectedItem = subList[0];
                        txt_medicine_name.Text = _selectedItem.english_description;
                        txt_medicine_name.IsVisible = true;
                        return;
                    }

                    med_listview.ItemsSource = _subMedList;
                    txt_itembarcodeEntry.Text = null;
                }
                else
                {
                    await DisplayAlert("", "item not available", "Ok");
                }
            }
            catch (FormatException)
            {
                // The name search is case-insensitive over the full medicine list. Matches replace
                // _subMedList, so later barcode lookups search only these matches.
                List<fileDbModel> subList = BaseUri.medicineList.Where(i => i.english_description.ToLower().Contains(_itemsrch.ToLower())).ToList();
                if (subList.Count > 0)
                {
                    _subMedList = subList;
                    med_listview.ItemsSource = subList;
                    txt_itembarcodeEntry.Text = null;
                    return;
                }

                med_listview.ItemsSource = _subMedList;
                txt_itembarcodeEntry.Text = null;
            }
            catch
            {
                await DisplayAlert("", "item not available", "Ok");
            }
        }
        private void txt_Focused(object sender, FocusEventArgs e)
        {
            
            stack_calculate.IsVisible = true;
        }

        private void med_listview_Focused(object sender, FocusEventArgs e)
        {
            stack_calculate.IsVisible = false;
        }

        private void med_listview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // This nulls _selectedItem, so the selection is read again from the event.
            clearAllBox();
            _selectedItem = e.SelectedItem as fileDbModel;
            if(_selectedItem == null)
            {
                return;
            }
            
             if (_selectedItem.medicine_type == "insulin")
            {
                // Checking the category radio can raise its CheckedChanged handler, which calls
                // clearAllBox and nulls _selectedItem. Reading the selection again after each such
                // step restores it.
                btn_Insulin.IsChecked = true;
                _selectedItem = e.SelectedItem as fileDbModel;
           
            }
            if (_selectedItem.medicine_type == "drops")
            {
                btn_Drops.IsChecked = true;
                _selectedItem = e.SelectedItem as fileDbModel;
                
            }
            if (_selectedItem.medicine_type == "tablet")
            {
                btn_Tablets.IsChecked = true;
                _selectedItem = e.SelectedItem as fileDbModel;
               
            }
            if (_selectedItem.medicine_type == "antibiotic")
            {
                btn_antibiotic.IsChecked = true;
                _selectedItem = e.SelectedItem as fileDbModel;
               
            }
           
            // Rebuilds the list for the selected medicine's category.
            prepareList(_selectedItem.medicine_type);
            txt_medicine_name.IsVisible = true;
          
            // The text "NULL" marks a missing note. Otherwise the note is shown on a second line
            // under the name.
            if (_selectedItem.item_note == "NULL")
            {
                txt_medicine_name.Text = _selectedItem.english_description;
                img_item.Source = _selectedItem._imageUrl;
            }
            else
            {
                txt_medicine_name.Text = _selectedItem.english_description + "\n"+ _selectedItem.item_note;
                img_item.Source = _selectedItem._imageUrl;
            }

        }

        private void btn_calculate_Clicked(object sender, EventArgs e)
        {

            // Shows the results area before the result arrives.
            stack_calculate.IsVisible = true;
            calculateDose();

        }

        void clearAllBox()
        {
            txt_medicine_name.Text = null;
            txt_medicine_name.IsVisible = false;
            txt_days.Text = null;
            txt_freq.Text = null;
            // The quantity shows "0", not blank, until a calculation returns.
            txt_quantity.Text = "0";
            _selectedItem = null;
        }

        /// <summary>
        /// Each category handler sets the field prompts, clears the page and reloads the list for
        /// its own type.
        /// </summary>
        private void btn_Tablets_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            
            txt_freq.Placeholder = "Freq";
            txt_days.Placeholder = "Days";
            stack_doubleEyes.IsVisible = false;
            clearAllBox();
            prepareList("tablet");
        }

        private void btn_Insulin_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            
            // For insulin, the frequency field takes daily units.
            txt_freq.Placeholder = "Day Units";
            txt_days.Placeholder = "Days";
            stack_doubleEyes.IsVisible = false;
            clearAllBox();

            prepareList("insulin");
        }

        private void btn_Drops_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            txt_freq.Placeholder = "Freq";
            txt_days.Placeholder = "Days";
            // Only drops show the both-eyes or both-ears option, which doubles units in
            // calculateDose.
            stack_doubleEyes.IsVisible = true;
            clearAllBox();

            prepareList("drops");
        }

        private void btn_antibiotic_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            txt_freq.Placeholder = "Freq";
            txt_days.Placeholder = "Days";
            stack_doubleEyes.IsVisible = false;
            clearAllBox();
            prepareList("antibiotic");
        }

        private void one_eye_ear_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Recalculates when the eye or ear option changes. It does nothing when no medicine is
            // selected.
            calculateDose();
        }
    }
}
