/*
 * Streams random weather reports for one city back to the caller over its duplex callback. SetCity
 * takes the callback channel, then runs a timer that sends a WeatherStatus through Notice every
 * 500 ms, with a random summary from posibilities and a random heat.
 */
using System.Threading;
using System.ServiceModel;
using System;
namespace WorldWeatherService {
    public class WeatherDuplexService : IWeatherDuplexService {
        private IWeatherDuplexClient client;

        public void SetCity(string cityName) {

            // Taken here because OperationContext.Current belongs to the request thread and is
            // null on timer threads.
            client = OperationContext.Current.GetCallbackChannel<IWeatherDuplexClient>();

            Random rnd = new Random();

            TimerCallback tc = delegate(object o) {
                                   string s = posibilities[ rnd.Next(0, posibilities.Length) ];
                                   // The upper bound is exclusive, so heat ranges from 0 to 29.
                                   int heat = rnd.Next( 0, 30 );
                                   try {
                                       client.Notice( new WeatherStatus() { City = cityName, Heat = heat ,Summary = s} );
                                   } catch (Exception e) when (e is CommunicationException || e is System.IO.IOException) {
                                       // The client closed or dropped its channel: it takes no more reports.
                                   }
                                     };
            // SetCity blocks for two seconds, which allows about four ticks; disposing the timer
            // then stops further reports.
            using (Timer t = new Timer(tc , null , 500 , 500 ) ) {
                Thread.Sleep( 2000 );
            }
        }

        private string[] posibilities = new string[] {
            "Güneşli",
            "Yağmurlu",
            "Parçalı Bulutlu",
            "Kar Yağışlı",
            "Tipi",
            "Fırtına",
            "Bulutlu",
            "Rüzgarlı",
            "Zaman zaman yağışlı"
        };
    }
}
