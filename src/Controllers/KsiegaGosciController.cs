/*
 * Renders the guest book and accepts new entries. Each controller instance builds its own Wpisy,
 * which loads entries from the REST service on construction. A valid POST adds the entry and
 * stores the user's name in a cookie. Both actions then render the list with an empty Wpis as the
 * model, so the form starts blank.
 */
using System;
using System.Web;
using System.Web.Mvc;
using WebApplication1.Models;

namespace WebApplication1.Controllers
{
    public class KsiegaGosciController : Controller
    {
        private Wpisy wpisy = new Wpisy();
        private const string nazwaCiasteczka = "nazwaUżytkownika";

        // GET: KsiegaGosci
        public ActionResult Index()
        {
            ViewData.Add("wpisy", wpisy);
            return View(new Wpis());
        }

        [HttpPost]
        public ActionResult Index(Wpis nowyWpis)
        {
            if(ModelState.IsValid)
            {
                wpisy.Dodaj(nowyWpis);
                // Runs only after Dodaj returns, so the cookie is not set when the service rejects
                // the entry.
                zapamiętajNazwęUżytkownika(nowyWpis.NazwaUżytkownika);

                ViewData.Add("nazwaOstatniegoUżytkownika", nowyWpis.NazwaUżytkownika);
            }

            ViewData.Add("wpisy", wpisy);
            return View(new Wpis());
        }

        private void zapamiętajNazwęUżytkownika(string nazwaUżytkownika)
        {
            var ciasteczko = new HttpCookie(nazwaCiasteczka, nazwaUżytkownika);

            // The cookie expires three days from the server's local time.
            ciasteczko.Expires = DateTime.Now.AddDays(3);
            Response.Cookies.Add(ciasteczko);
        }

    }
}
