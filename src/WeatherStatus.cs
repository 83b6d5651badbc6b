namespace WorldWeatherService {
    /// <summary>
    /// This class provides current weather information about the given locaation.
    /// </summary>
    public class WeatherStatus {
        /// <summary>
        /// Values are set by the service per report; Heat is a random whole number between 0 and
        /// 29.
        /// </summary>
        private int _heat;
        private string _summary;
        private string _city;

        /// <summary>
        /// Current heat.
        /// </summary>
        public int Heat {
            get { return _heat; }
            set { _heat = value; }
        }

        /// <summary>
        /// Very short description of current weather situation
        /// </summary>
        public string Summary {
            // Holds one of the fixed Turkish descriptions.
            get { return _summary; }
            set { _summary = value; }
        }

        /// <summary>
        /// Current city..
        /// </summary>
        public string City {
            get { return _city; }
            set { _city = value; }
        }

    }
}
