/*
 * Reply shapes for goal progress. DtoRespuestaPremia is what ObtenerProgreso deserializes and
 * returns, and progress_goalDto is a separate shape with integer counts and extra title and text
 * fields.
 */
using System.Runtime.Serialization;

namespace NorvaTor.Core.BL.Premia.Dto
{
    /// <summary>
    /// Counts and month are int here, while DtoRespuestaPremia keeps them as double and text.
    /// </summary>
    public class progress_goalDto
    {
        [DataMember]
        public string completed_title { get; set; }
        [DataMember]
        public int earned { get; set; }
        [DataMember]
        public int goal { get; set; }
        [DataMember]
        public int missing { get; set; }
        [DataMember]
        public string missing_text { get; set; }
        [DataMember]
        public int month { get; set; }
        [DataMember]
        public double percent { get; set; }
        [DataMember]
        public double progress { get; set; }
        [DataMember]
        public string update_date { get; set; }
    }

    /// <summary>
    /// Amounts are double so that fractional values from the service deserialize; month and
    /// update_date stay as the received text.
    /// </summary>
    [DataContract]
    public class DtoRespuestaPremia
    {
        [DataMember]
        public double earned { get; set; }
        [DataMember]
        public double goal { get; set; }
        [DataMember]
        public double missing { get; set; }
        [DataMember]
        public string month { get; set; }
        [DataMember]
        public double percent { get; set; }
        [DataMember]
        public double progress { get; set; }
        [DataMember]
        public string update_date { get; set; }

        
        public DtoRespuestaPremia() { }

        /// <summary>
        /// Update fills update_date, and the rest map by name.
        /// </summary>
        public DtoRespuestaPremia(double Earned, double Goal,double Missing,string Month,
            double Percent,double Progress,string Update)
        {
            earned = Earned;
            goal = Goal;
            missing = Missing;
            month = Month;
            percent = Percent;
            progress = Progress;
            update_date = Update;
        }
    }
}
