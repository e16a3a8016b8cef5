// Stand-in for the guestbook's REST service at http://localhost:5591/, a separate program that is not
// part of this project. It keeps the entries in memory while it runs: GET api/wpisy/wszystkie lists
// them as DataContractSerializer writes a List<Wpis>, POST api/wpisy/dodaj stores one sent as JSON.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using System.Text.Json;
using WebApplication1.Models;

var wpisy = new List<Wpis>();
var serwer = new HttpListener();
serwer.Prefixes.Add("http://localhost:5591/");
serwer.Start();
while (true)
{
    var kontekst = serwer.GetContext();
    var żądanie = kontekst.Request;
    var odpowiedź = kontekst.Response;
    var ścieżka = żądanie.Url.AbsolutePath;
    if (żądanie.HttpMethod == "GET" && ścieżka == "/api/wpisy/wszystkie")
    {
        odpowiedź.ContentType = "application/xml";
        new DataContractSerializer(typeof(List<Wpis>)).WriteObject(odpowiedź.OutputStream, wpisy);
    }
    else if (żądanie.HttpMethod == "POST" && ścieżka == "/api/wpisy/dodaj")
        wpisy.Add(JsonSerializer.Deserialize<Wpis>(żądanie.InputStream, JsonSerializerOptions.Web));
    else
        odpowiedź.StatusCode = 404;
    odpowiedź.Close();
}

namespace WebApplication1.Models
{
    public class Wpis
    {
        public string NazwaUżytkownika { get; set; }
        public string Treść { get; set; }
        public DateTime Data { get; set; }
        public string AdresIP { get; set; }
    }
}
