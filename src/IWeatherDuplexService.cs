/*
 * Service contract where a client names a city; reports come back through the IWeatherDuplexClient
 * callback.
 */
using System.ServiceModel;

namespace WorldWeatherService {
    [ServiceContract( CallbackContract = typeof( IWeatherDuplexClient ) )]
    public interface IWeatherDuplexService {
        [OperationContract]
        void SetCity( string cityName );
    }
}
