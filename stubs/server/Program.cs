// Stand-in for the app's backend web API, the speed-test page and a copy
// of the shop site that loadItemImage reads. GET apiUri + serviceName + key; POST apiUri +
// serviceName with a JSON body. "Not found" is 404 with no body.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TelescopeMobile.Models;
using TelescopeMobile.Models.service;

namespace TelescopeServer
{
    /// <summary>
    /// Builds an ASP.NET Core app over a Store loaded from seed.json; once it starts, it points
    /// loadItemImage's shopUri and imageUri at its own first URL, so those lookups reach the shop
    /// routes here. Fixed routes give 64 KB of zero bytes, an HTML product page or a blank 400×400
    /// JPEG. The catch-all picks a POST handler by exact path (recreateShelf by prefix), answering
    /// 200 or 400. It picks a GET handler by the longest matching prefix and passes the unescaped
    /// rest of the path as the key. No handler, a null reply, or a format, argument, index or
    /// overflow exception gives 404; strings go out as text and anything else as JSON.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>The server with a fresh copy of the seed; once it listens, loadItemImage reads its shop copy.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
            var app = builder.Build();
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            var store = new Store(seed);
            var gets = Gets(store);
            var posts = Posts(store);

            app.Lifetime.ApplicationStarted.Register(() =>
            {
                var url = app.Urls.First().TrimEnd('/');
                loadItemImage.shopUri = url + "/shop/ar/";
                loadItemImage.imageUri = url + "/shop/media/catalog/product/1/0/";
            });

            app.MapGet("/speed/", () => Results.Bytes(new byte[64 * 1024], "application/octet-stream"));
            app.MapGet("/shop/ar/{slug}", (string slug) => ShopPage(store, slug));
            app.MapGet("/shop/media/catalog/product/1/0/{file}", (string file) => Photo(store, file));

            app.Map("/{**path}", async (HttpContext ctx) =>
            {
                var path = ctx.Request.Path.Value.TrimStart('/');
                object reply;
                if (HttpMethods.IsPost(ctx.Request.Method))
                {
                    var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                    var name = path.StartsWith("shelfCom/recreateShelf/") ? "shelfCom/recreateShelf/" : path;
                    if (!posts.TryGetValue(name, out var post)) return Results.NotFound();
                    lock (store) reply = post(body);
                    return (bool)reply ? Results.Ok() : Results.BadRequest();
                }
                var service = gets.Keys.Where(path.StartsWith).OrderByDescending(k => k.Length).FirstOrDefault();
                if (service == null) return Results.NotFound();
                var key = Uri.UnescapeDataString(path.Substring(service.Length));
                try
                {
                    lock (store) reply = gets[service](key);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    reply = null;
                }
                if (reply == null) return Results.NotFound();
                return reply is string text ? Results.Text(text) : Results.Text(JsonConvert.SerializeObject(reply), "application/json");
            });
            return app;
        }

        static Dictionary<string, Func<string, object>> Gets(Store s) => new Dictionary<string, Func<string, object>>
        {
            ["Auth/loginMember/"] = s.Login,
            ["allowentry/CheckVersion/"] = _ => new versionBase().current_ver(),
            ["statics/checkdeviceID/"] = id => s.IsAdmin(id) ? "admin" : null,
            ["statics/dbstatue/"] = id => s.IsAdmin(id) ? s.TopStores() : null,
            ["statics/neo_registerstatue/"] = id => s.IsAdmin(id) ? s.Registrations() : null,
            ["statics/storesStatue/"] = id => s.IsAdmin(id) ? s.StoresStatus() : null,
            ["statics/getall/"] = s.Statics,
            ["storeid/retriveMsg/"] = s.Mood,
            ["storeid/appMsg/"] = s.News,
            ["itemlookup/srch/"] = s.FindItem,
            ["itemlookup/_scrapImgSingle/"] = s.ImageOf,
            ["itemlookup/_priceScrap/"] = s.ShopPriceOf,
            ["itemlookup/knowledge"] = _ => s.Knowledge(),
            ["archive/returnMonth/"] = s.ReturnMonth,
            ["archive/returnHistory/"] = s.History,
            ["archive/fridgeAllItems/"] = _ => s.FridgeItems(),
            ["shelfCom/getShelfStatue/"] = s.Stand,
            ["shelfCom/shelfcode/"] = s.ShelfItems,
            ["shelfCom/shelfData/"] = s.ShelfData,
            ["shelfCom/standOldrecords/"] = s.OldRecords,
            ["shelfCom/storeCard/"] = s.StoreCard,
            ["shelfCom/catShelfs/"] = s.CategoryStands,
            ["priceRecall/recallList/"] = s.RecallList,
            ["priceRecall/recallLocations/"] = s.RecallLocations,
            ["recall_exp_list/retrive_expList/"] = s.ExpiredItems,
            ["priceRecall/priceHistoryList"] = _ => s.PriceBatches(),
            ["priceRecall/priceLst/"] = s.PriceBatch,
            ["priceRecall/searchforPriceUpdate/"] = s.PriceChangeOf,
            ["insu/calcDose/"] = s.Dose,
        };

        static Dictionary<string, Func<string, bool>> Posts(Store s) => new Dictionary<string, Func<string, bool>>
        {
            ["allowentry/addUser/"] = b => s.AddUser(Body<stores_users>(b)),
            ["archive/savetoarchive/"] = b => { s.SaveToArchive(Body<List<stores_archive>>(b)); return true; },
            ["archive/fridgeList/"] = b => s.FridgeList(Body<List<fridgeSheet>>(b)),
            ["shelfCom/neoShelfitms/"] = b => s.AddStandItem(Body<standData>(b)),
            ["shelfCom/shelftodel/"] = b => s.ClearStand(Body<string>(b)),
            ["shelfCom/recreateShelf/"] = b => s.RecreateStand(Body<string>(b)),
            ["shelfCom/printqrcode/"] = b => s.PrintQr(Body<string>(b)),
            ["shelfCom/recreateQrcode"] = b => s.RecreateQr(Body<List<shelfes_data>>(b)),
            ["shelfCom/neoShelf"] = b => s.NewStand(Body<shelfes_data>(b)),
            ["recall_exp_list/remove_item/"] = b => s.RemoveStandItem(Body<store_items>(b)),
            ["priceRecall/neoRecallItem/"] = b => { s.AddRecalls(Body<List<recall_model>>(b)); return true; },
            ["priceRecall/neoPriceChange/"] = b => { s.AddPriceBatch(Body<List<priceUpdateHistory>>(b)); return true; },
        };

        static T Body<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        static IResult ShopPage(Store store, string slug)
        {
            var item = store.ShopPage(slug);
            if (item == null) return Results.NotFound();
            var price = item.shopOldPrice == null
                ? $"<span class=\"price\">{item.shopPrice}</span>"
                : $"<span class=\"special-price\"><span class=\"price\">{item.shopPrice}</span></span><span class=\"old-price\"><span class=\"price\">{item.shopOldPrice}</span></span>";
            return Results.Content($"<html><body><div class=\"product-info-main\"><h1>{item.eng_name}</h1><div class=\"product-info-price\">{price}</div></div>"
                + $"<img class=\"gallery-placeholder__image\" src=\"https://pharmacy-shop.example/media/catalog/product/{item.rms_code}.png\"></body></html>", "text/html");
        }

        static IResult Photo(Store store, string file)
        {
            var rms = file.Replace("_mainimage_1.jpg", "");
            if (!store.HasPhoto(rms)) return Results.NotFound();
            using var bitmap = new Bitmap(400, 400);
            var jpg = new MemoryStream();
            bitmap.Save(jpg, ImageFormat.Jpeg);
            return Results.Bytes(jpg.ToArray(), "image/jpeg");
        }
    }
}
