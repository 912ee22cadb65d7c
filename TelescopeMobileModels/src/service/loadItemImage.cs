/*
 * Finds a product's image URL and price on an online shop by trying candidate addresses built from
 * the item's RMS number and name, cheapest first. imgLink probes two direct image files and
 * accepts one only if it decodes wider than 300 pixels; after that it loads product pages and
 * extract_img_path cuts the URL out of the gallery img tag. srchItemPrice walks a similar page
 * chain through _price_from_offer and _priceNumberOnly. Each failed candidate is swallowed so the
 * next is tried, and null comes back when all fail.
 */
using System;
using System.Net;
using HtmlAgilityPack;
using System.Drawing;
using System.Text.RegularExpressions;

namespace TelescopeMobile.Models.service
{
    public class loadItemImage
    {
        /// <summary>
        /// The shop's product pages and its product images.
        /// </summary>
        public static string shopUri { get; set; } = "https://www.pharmacy-shop.example/ar/";
        /// <summary>
        /// Both prefixes are static and settable, so a change redirects every later lookup from any
        /// instance.
        /// </summary>
        public static string imageUri { get; set; } = "Https://pharmacy-shop.example/media/catalog/product/1/0/";

        /// <summary>
        /// itemName must be non-null and non-empty, because its last character is read first. After
        /// the two file probes come up to five page loads; the first success returns.
        /// </summary>
        public String imgLink(int _itemRMS , string itemName)
        {

          
            // Drops one trailing period, so "Cream 50ml." becomes "Cream 50ml" before any URL is
            // built.
            if (itemName.Substring(itemName.Length - 1, 1) == ".")
            {
                itemName = itemName.Substring(0,itemName.Length-1);
            }

            // RMS 12345 gives the file name 12345_mainimage_1.jpg under imageUri.
            string imgPath = imageUri + _itemRMS + "_mainimage_1.jpg";
            // A missing file, a non-image reply or an image 300 pixels wide or less all fall
            // through to the next guess.
            if (detect_imgPath_validity(imgPath))
                return imgPath;

            // Spaces become hyphens; '&', '/' and every other character stay as they are in this
            // guess.
            imgPath = imageUri + itemName.Replace(" " , "-") + "_mainimage_1.jpg";
            if (detect_imgPath_validity(imgPath))
                return imgPath;



            var pageUri = shopUri + _itemRMS;
            HtmlWeb web = new HtmlWeb();
            // Load, parse and extraction errors are all swallowed so that the next candidate runs.
            try
            {
                // The XPath compares the whole class attribute, so an img with any extra class
                // name does not match and the node is null.
                var _node = web.Load(pageUri).DocumentNode.SelectSingleNode("//img[@class='gallery-placeholder__image']");
                if (_node != null)
                    return extract_img_path(_node.OuterHtml);
            }
            catch
            {
            }


            pageUri = shopUri + itemName.Replace(" ", "-");
            try
            {
                var _node = web.Load(pageUri).DocumentNode.SelectSingleNode("//img[@class='gallery-placeholder__image']");
                if (_node != null)
                    return extract_img_path(_node.OuterHtml);
            }
            catch
            {
            }


            // Each later step rewrites the name into a different slug. Any run of hyphens becomes
            // one, so "A - B" gives "A-B".
            string hyphenSlug = itemName.Replace("&", "");
            // Here '/' becomes a hyphen, while the later slugs drop it; '&' is already gone.
            hyphenSlug = hyphenSlug.Replace("/", "-");
            hyphenSlug = hyphenSlug.Replace(".", "-");
            hyphenSlug = hyphenSlug.Replace("*", "-");
            // Runs before spaces turn into hyphens: "Insulin (refrigerator)" becomes "Insulin
            // -refrigerator", then "Insulin--refrigerator", and the collapse leaves
            // "Insulin-refrigerator".
            hyphenSlug = hyphenSlug.Replace("(refrigerator)", "-refrigerator");
            hyphenSlug = hyphenSlug.Replace(" ", "-");
            hyphenSlug = Regex.Replace(hyphenSlug, "-{2,}", "-");

            pageUri = shopUri + hyphenSlug;
            try
            {
                var _node = web.Load(pageUri).DocumentNode.SelectSingleNode("//img[@class='gallery-placeholder__image']");
                if (_node != null)
                    return extract_img_path(_node.OuterHtml);
            }
            catch
            {
            }


            // The prefix is expanded before '&' is stripped on the next line; in the reverse order
            // "H&B " would already be "HB " and would never match. This slug removes '/' and '+'
            // outright.
            string hbSlug = itemName.Replace("H&B ", "holland-and-barrett ");
            hbSlug = hbSlug.Replace("&", "");
            hbSlug = hbSlug.Replace("/", "");
            hbSlug = hbSlug.Replace("+", "");
            hbSlug = hbSlug.Replace(".", "-");
            hbSlug = hbSlug.Replace("*", "-");
            hbSlug = hbSlug.Replace("(refrigerator)", "-refrigerator");
            hbSlug = hbSlug.Replace(" ", "-");
            hbSlug = Regex.Replace(hbSlug, "-{2,}", "-");

            pageUri = shopUri + hbSlug;

            try
            {
                var _node = web.Load(pageUri).DocumentNode.SelectSingleNode("//img[@class='gallery-placeholder__image']");
                if (_node != null)
                    return extract_img_path(_node.OuterHtml);
            }
            catch
            {
            }

            string hbAmpersandSlug = itemName.Replace("H&B ", "holland-and-barrett ");
            // Only this line differs from hbSlug: '&' becomes a space. That matters only when '&'
            // has no spaces around it, so "A&B" gives "A-B" here but "AB" above, while "A & B"
            // ends as "A-B" in both.
            hbAmpersandSlug = hbAmpersandSlug.Replace("&", " ");
            hbAmpersandSlug = hbAmpersandSlug.Replace("/", "");
            hbAmpersandSlug = hbAmpersandSlug.Replace("+", "");
            hbAmpersandSlug = hbAmpersandSlug.Replace(".", "-");
            hbAmpersandSlug = hbAmpersandSlug.Replace("*", "-");
            hbAmpersandSlug = hbAmpersandSlug.Replace("(refrigerator)", "-refrigerator");
            hbAmpersandSlug = hbAmpersandSlug.Replace(" ", "-");
            hbAmpersandSlug = Regex.Replace(hbAmpersandSlug, "-{2,}", "-");

            pageUri = shopUri + hbAmpersandSlug;
            try
            {
                var _node = web.Load(pageUri).DocumentNode.SelectSingleNode("//img[@class='gallery-placeholder__image']");
                if (_node != null)
                    return extract_img_path(_node.OuterHtml);
            }
            catch
            {
            }

            return null;
        }

        private String extract_img_path(string _node)
        {
            string _imgPath = null;
            var start_path = _node.IndexOf("https://", 0);
            var jpg_end = _node.IndexOf(".jpg", 0);
            var png_end = _node.IndexOf(".png", 0);
            if (jpg_end == -1)
            {
                _imgPath = _node.Substring(start_path, png_end - start_path) + ".png";
                return _imgPath;
            }

            _imgPath = _node.Substring(start_path, jpg_end - start_path) + ".jpg";
            return _imgPath;
        }

        /// <summary>
        /// True only when the URL downloads and decodes as an image wider than 300 pixels; a width
        /// of exactly 300, a network error or undecodable data all give false.
        /// </summary>
        private bool detect_imgPath_validity(string _imgUrl)
        {
            try
            {
                using (WebClient wc = new WebClient())
                using (var stream = wc.OpenRead(_imgUrl))
                using (var image = Image.FromStream(stream))
                {
                    if (image.Width > 300)
                        return true;
                    return false;
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Tries up to eight pages through _price_from_offer and returns the first price as a plain
        /// number string, or null. As in imgLink, itemName must be non-empty. A given itemurl
        /// replaces the URL of the second attempt.
        /// </summary>
        public String srchItemPrice(int _itemRMS, string itemName , string itemurl = null)
        {
            string price = null;
            if (itemName.Substring(itemName.Length - 1, 1) == ".")
            {
                itemName = itemName.Substring(0, itemName.Length - 1);
            }

            string pageUri = shopUri + _itemRMS;
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            if (itemurl != null)
            {
                pageUri = itemurl;
            }
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            pageUri = shopUri + itemName.Replace(" ", "-");
            price = _price_from_offer(pageUri);
            if (price != null) return price;


            #region probability 
            string hyphenSlug = itemName.Replace("&", "");
            hyphenSlug = hyphenSlug.Replace("/", "-");
            hyphenSlug = hyphenSlug.Replace(".", "-");
            hyphenSlug = hyphenSlug.Replace("*", "-");
            hyphenSlug = hyphenSlug.Replace("(refrigerator)", "-refrigerator");
            hyphenSlug = hyphenSlug.Replace(" ", "-");
            hyphenSlug = Regex.Replace(hyphenSlug, "-{2,}", "-");

            pageUri = shopUri + hyphenSlug;
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            // Differs from hyphenSlug only in dropping '/' and '+' instead of hyphenating '/', so
            // "1/2" gives "12" here and "1-2" above.
            string strippedSlug = itemName.Replace("&", "");
            strippedSlug = strippedSlug.Replace("/", "");
            strippedSlug = strippedSlug.Replace("+", "");
            strippedSlug = strippedSlug.Replace(".", "-");
            strippedSlug = strippedSlug.Replace("*", "-");
            strippedSlug = strippedSlug.Replace("(refrigerator)", "-refrigerator");
            strippedSlug = strippedSlug.Replace(" ", "-");
            strippedSlug = Regex.Replace(strippedSlug, "-{2,}", "-");

            pageUri = shopUri + strippedSlug;
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            // Same as strippedSlug, except that the abbreviated brand prefix is expanded first.
            string hbSlug = itemName.Replace("H&B ", "holland-and-barrett ");
            hbSlug = hbSlug.Replace("&", "");
            hbSlug = hbSlug.Replace("/", "");
            hbSlug = hbSlug.Replace("+", "");
            hbSlug = hbSlug.Replace(".", "-");
            hbSlug = hbSlug.Replace("*", "-");
            hbSlug = hbSlug.Replace("(refrigerator)", "-refrigerator");
            hbSlug = hbSlug.Replace(" ", "-");
            hbSlug = Regex.Replace(hbSlug, "-{2,}", "-");

            pageUri = shopUri + hbSlug;
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            string hbAmpersandSlug = itemName.Replace("H&B ", "holland-and-barrett ");
            hbAmpersandSlug = hbAmpersandSlug.Replace("&", " ");
            hbAmpersandSlug = hbAmpersandSlug.Replace("/", "");
            hbAmpersandSlug = hbAmpersandSlug.Replace("+", "");
            hbAmpersandSlug = hbAmpersandSlug.Replace(".", "-");
            hbAmpersandSlug = hbAmpersandSlug.Replace("*", "-");
            hbAmpersandSlug = hbAmpersandSlug.Replace("(refrigerator)", "-refrigerator");
            hbAmpersandSlug = hbAmpersandSlug.Replace(" ", "-");
            hbAmpersandSlug = Regex.Replace(hbAmpersandSlug, "-{2,}", "-");

            pageUri = shopUri + hbAmpersandSlug;
            price = _price_from_offer(pageUri);
            if (price != null) return price;


            // The last guess drops " Dw " and " Tumbler " together with their surrounding spaces
            // and, like hbAmpersandSlug, turns '&' into a space, without expanding the prefix.
            string shortNameSlug= itemName.Replace(" Dw ", "" );
            shortNameSlug= shortNameSlug.Replace(" Tumbler ", "" );
            shortNameSlug = shortNameSlug.Replace("&", " ");
            shortNameSlug = shortNameSlug.Replace("/", "");
            shortNameSlug = shortNameSlug.Replace("+", "");
            shortNameSlug = shortNameSlug.Replace(".", "-");
            shortNameSlug = shortNameSlug.Replace("*", "-");
            shortNameSlug = shortNameSlug.Replace("(refrigerator)", "-refrigerator");
            shortNameSlug = shortNameSlug.Replace(" ", "-");
            shortNameSlug = Regex.Replace(shortNameSlug, "-{2,}", "-");

            pageUri = shopUri + shortNameSlug;
            price = _price_from_offer(pageUri);
            if (price != null) return price;

            #endregion
            return null;
        }

        /// <summary>
        /// A page that fails to load or has no price gives null, so the next candidate is tried.
        /// </summary>
        private String _price_from_offer(string _uri)
        {
            HtmlDocument page;

            string _price = null;
            try
            {
                page = new HtmlWeb().Load(_uri);
                if (page.DocumentNode.SelectSingleNode("//span[@class='price']") == null)
                    return null;
            }
            catch
            {
                return null;
            }
            try
            {
                // A special-price span inside the main product info block sends the page to the
                // second branch.
                var _specialPrice = page.DocumentNode.SelectSingleNode("//div[@class='product-info-main']//span[@class='special-price']");
                if (_specialPrice == null)
                {
                    // With no special price, the first price span on the page is used; running an
                    // already reduced number through _priceNumberOnly again leaves it unchanged.
                    _specialPrice = page.DocumentNode.SelectSingleNode("//span[@class='price']");
                    _price = _priceNumberOnly(_specialPrice.InnerHtml);
                    return _priceNumberOnly(_price);
                }
                if (_specialPrice != null)
                {
                    // With a special price, the price inside the old-price span is returned
                    // instead. If that path is missing, InnerHtml on null throws and the catch
                    // gives null.
                    _specialPrice = page.DocumentNode.SelectSingleNode("//div[@class='product-info-main']//div[@class='product-info-price']//span[@class='old-price']//span[@class='price']");
                    _price = _priceNumberOnly(_specialPrice.InnerHtml);
                }
            }
            catch
            {
                return null;
            }
            return _price;
        }

        /// <summary>
        /// For "Now 1,299.50 each" the pattern matches "1,299.50" and the result is "1299.50".
        /// </summary>
        private string _priceNumberOnly(string _fromSite)
        {

            string strRegex = @"-?\d+(,\d{3})*(\.\d+)?";
            // Returns the first signed decimal number in the text, without its thousands commas.
            // No match throws, and the caller's catch turns this into null.
            return Regex.Matches(_fromSite, strRegex)[0].ToString().Replace(",", "");
        }
    }
}
