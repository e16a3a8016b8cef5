using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace WebApplication1.Models
{
    /// <summary>
    /// Wpis w księdze gości.
    /// </summary>
    public class Wpis
    {
        [Required]
        public string NazwaUżytkownika { get; set; }
        [Required]
        public string Treść { get; set; }
        public DateTime Data { get; set; }
        public string AdresIP { get; set; }

        /// <summary>
        /// Nowy wpis z bieżącą datą i adresem klienta bieżącego żądania.
        /// </summary>
        public Wpis()
        {
            Data = DateTime.Now;
            if (HttpContext.Current != null)
                AdresIP = HttpContext.Current.Request.UserHostAddress;
        }

        public Wpis(string nazwaUżytkownika, string treść, DateTime data, string adresIP)
        {
            NazwaUżytkownika = nazwaUżytkownika;
            Treść = treść;
            Data = data;
            AdresIP = adresIP;
        }
    }
}
