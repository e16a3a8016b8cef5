/*
 * Keeps the guest book entries in memory, backed by a REST service at a fixed local address.
 * Construction fills the list with a blocking GET of XML and throws if that fails. Dodaj appends
 * an entry and, while ZapiszWUsłudzeRestPoKażdejZmianie is true, POSTs it as JSON, undoing the
 * append on refusal. Liczba and Pobierz give indexed read access to the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Web;
using System.Xml.Linq;

namespace WebApplication1.Models
{
    /// <summary>
    /// Księga gości.
    /// </summary>
    public class Wpisy
    {
        private List<Wpis> wpisy = new List<Wpis>();
        /// <summary>
        /// When false, Dodaj only changes the in-memory list and nothing is posted.
        /// </summary>
        public bool ZapiszWUsłudzeRestPoKażdejZmianie = true;
        private const string url = @"http://localhost:5591/";
        private const string nazwaPlikuLog = @"d:\QuariLix\log.txt";

        public Wpisy()
        {
            // Runs a blocking HTTP load on every construction; if it fails, an error is raised.
            if (!czytajWpisyZUsługiRest())
                throw new HttpException(502, "Nie udało się wczytać wpisów z usługi REST.");
        }

        private bool czytajWpisyZUsługiRest()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));
                    // The call blocks on .Result until the response arrives. Exceptions it raises
                    // are caught below and turned into false.
                    HttpResponseMessage response = client.GetAsync("api/wpisy/wszystkie").Result;
                    if (response.IsSuccessStatusCode)
                    {

                        string wynik = response.Content.ReadAsStringAsync().Result;

                        // Each child element of the response root is read as one entry.
                        List<XElement> xWpisy = XDocument.Load(new StringReader(wynik)).Root.Elements().ToList();


                        // Clearing first means a successful load replaces the list rather than
                        // appending to it.
                        wpisy.Clear();
                        for (int i = 0; i < xWpisy.Count(); i++)
                        {
                            XElement xWpis = xWpisy[i];

                            // Element names must match in the data contract namespace. A missing
                            // element makes .Value throw, so the method returns false.
                            wpisy.Add(new Wpis(
                                xWpis.Element(XName.Get("NazwaUżytkownika", "http://schemas.datacontract.org/2004/07/WebApplication1.Models")).Value,
                                xWpis.Element(XName.Get("Treść", "http://schemas.datacontract.org/2004/07/WebApplication1.Models")).Value,
                                DateTime.Parse(xWpis.Element(XName.Get("Data", "http://schemas.datacontract.org/2004/07/WebApplication1.Models")).Value),
                                xWpis.Element(XName.Get("AdresIP", "http://schemas.datacontract.org/2004/07/WebApplication1.Models")).Value
                                ));
                        }
                    }
                    else
                        return false;
                }
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>
        /// Pozwala dodać nowy wpis do księgi gości.
        /// </summary>
        /// <param name="wpis">Nowy wpis</param>
        public void Dodaj(Wpis wpis)
        {
            // Added locally before posting; taken out again when the service refuses it.
            wpisy.Add(wpis);

            // The && short-circuits, so nothing is posted when the flag is off.
            if(ZapiszWUsłudzeRestPoKażdejZmianie && !wyślijWpisDoUsługiRest(wpis))
            {
                wpisy.Remove(wpis);
                throw new HttpException(502, "Usługa REST nie zapisała wpisu.");
            }
        }

        private bool wyślijWpisDoUsługiRest(Wpis wpis)
        {
            using (HttpClient client = new HttpClient())
            {
                client.BaseAddress = new Uri(url);

                // Network errors here throw out of Dodaj.
                HttpResponseMessage response = client.PostAsJsonAsync("api/wpisy/dodaj", wpis).Result;

                // Any non-success status, such as a 4xx or 5xx, counts as a refusal.
                return response.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Zwraca liczbę wpisów w księdze.
        /// </summary>
        /// <returns>Liczba wpisów w księdze gości</returns>
        public int Liczba { get { return wpisy.Count; } }

        /// <summary>
        /// Zwraca wpis o zadanym indeksie.
        /// </summary>
        /// <param name="indeks">Indeks od zera</param>
        /// <returns>Wpis</returns>
        public Wpis Pobierz(int indeks)
        {
            // An index outside 0 to Liczba minus 1 throws ArgumentOutOfRangeException.
            return wpisy[indeks];
        }

    }
}
