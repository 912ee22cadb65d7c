/*
 * Starts a local backend for each test and checks what the speed and shop helpers return for
 * found, fallback and missing items.
 */
using TelescopeMobile.Models.service;
using Xunit;

namespace TelescopeMobile.Tests
{
    /// <summary>The models' web helpers against the server's speed page and shop copy.</summary>
    public class WebHelpersTests
    {
        [Fact]
        public void SpeedTest_MeasuresThePage_ZeroWhenUnreachable()
        {
            using var server = new Backend();
            // speedUri is set on the type, so it redirects every new speedTest; pointing it at an
            // unreachable address must then yield 0.
            speedTest.speedUri = server.Url + "speed/";
            Assert.True(new speedTest().CheckInternetSpeed().Result > 15);
            speedTest.speedUri = "http://127.0.0.1:9/";
            Assert.Equal(0, new speedTest().CheckInternetSpeed().Result);
        }

        [Fact]
        public void ImgLink_DirectImage_LaterSlug_Nothing()
        {
            using var server = new Backend();
            var shop = new loadItemImage();
            // Expected in order: a direct image under imageUri, then a full catalog media URL,
            // then null when nothing matches.
            Assert.Equal(loadItemImage.imageUri + "100200301_mainimage_1.jpg", shop.imgLink(100200301, "Lantus Solostar 100 IU/ml 5 pens (refrigerator)"));
            Assert.Equal("https://pharmacy-shop.example/media/catalog/product/100300101.png", shop.imgLink(100300101, "Garnier Micellar & Rose Water 400ml."));
            Assert.Null(shop.imgLink(100300102, "Colgate Total Toothpaste 100ml"));
        }

        [Fact]
        public void SrchItemPrice_OldPriceOnOffer_PriceBySlug_Nothing()
        {
            using var server = new Backend();
            var shop = new loadItemImage();
            // Prices come back as text, such as "24.50", and an unknown item gives null rather
            // than a price.
            Assert.Equal("24.50", shop.srchItemPrice(100200305, "Glucophage 500 mg 50 tablets"));
            Assert.Equal("29.95", shop.srchItemPrice(100300101, "Garnier Micellar & Rose Water 400ml"));
            Assert.Null(shop.srchItemPrice(100300102, "Colgate Total Toothpaste 100ml"));
        }
    }
}
