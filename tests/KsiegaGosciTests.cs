/*
 * Drives the guestbook site on port 8080 and checks what it did by reading the REST service on
 * port 5591 directly. One test puts entries straight into the service and expects the site's page
 * to list them. The other two submit the site's form through dodaj and inspect the reply body, the
 * raw Set-Cookie header and the service's list. Guid-based values tell each run's entries apart,
 * since the service keeps everything posted while it runs.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace WebApplication1.Tests
{
    /// <summary>
    /// Both jobs over HTTP against the site that start.sh serves, with the REST service's stand-in behind it.
    /// </summary>
    public class KsiegaGosciTests
    {
        private const string usługa = "http://localhost:5591/api/wpisy/";
        /// <summary>
        /// Cookies are off so Set-Cookie stays readable in the response headers and nothing is sent
        /// back; UTF-8 header decoding keeps the ż in the cookie name intact.
        /// </summary>
        private static readonly HttpClient klient = new HttpClient(new SocketsHttpHandler
        {
            UseCookies = false,
            ResponseHeaderEncodingSelector = (_, _) => Encoding.UTF8
        }) { BaseAddress = new Uri("http://localhost:8080/") };

        private static HttpResponseMessage dodaj(string nazwaUżytkownika, string treść)
        {
            return klient.PostAsync("KsiegaGosci", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["NazwaUżytkownika"] = nazwaUżytkownika,
                ["Treść"] = treść
            })).Result;
        }

        [Fact]
        public void StronaPokazujeWszystkieWpisyUsługi()
        {
            var treści = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            foreach (var treść in treści)
                klient.PostAsJsonAsync(usługa + "dodaj", new { NazwaUżytkownika = "Ala", Treść = treść, Data = DateTime.Now, AdresIP = "::1" }).Result.EnsureSuccessStatusCode();

            var strona = klient.GetStringAsync("").Result;
            Assert.All(treści, treść => Assert.Contains(treść, strona));
        }

        [Fact]
        public void PoprawnyWpisJestDodanyIZapamiętany()
        {
            var nazwa = "Jan" + Guid.NewGuid().ToString("N");
            var odpowiedź = dodaj(nazwa, "Witaj");

            Assert.Contains("Dziękujemy za wpis, " + nazwa + "!", odpowiedź.Content.ReadAsStringAsync().Result);
            var ciasteczko = Regex.Match(odpowiedź.Headers.ToString(), "nazwaUżytkownika=" + nazwa + "; path=/; expires=(.*)");
            Assert.True(ciasteczko.Success);
            // The expiry must fall within the five minutes before now plus three days; for a run
            // at 12:00, anything from 11:55 to 12:00 three days later passes.
            Assert.InRange(DateTime.Parse(ciasteczko.Groups[1].Value), DateTime.Now.AddDays(3).AddMinutes(-5), DateTime.Now.AddDays(3));
            Assert.Contains(nazwa, klient.GetStringAsync(usługa + "wszystkie").Result);
        }

        [Fact]
        public void WpisBezNazwyNieJestDodany()
        {
            var treść = Guid.NewGuid().ToString();
            var odpowiedź = dodaj("", treść);

            // The empty name fails [Required], and the site shows that validation message in its
            // reply.
            Assert.Contains("The NazwaUżytkownika field is required.", odpowiedź.Content.ReadAsStringAsync().Result);
            Assert.DoesNotContain("nazwaUżytkownika=", odpowiedź.Headers.ToString());
            Assert.DoesNotContain(treść, klient.GetStringAsync(usługa + "wszystkie").Result);
        }
    }
}
