/*
 * One-way callback the service invokes to push each weather report to a client.
 */
using System.ServiceModel;
namespace WorldWeatherService {
    [ServiceContract]
    public interface IWeatherDuplexClient {
        [OperationContract(IsOneWay = true)]
        void Notice(WeatherStatus weather);
    }
}
