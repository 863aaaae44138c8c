/*
 * Pairs a hotspot supplicant's current state with its previous one.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    public class AthIhvSupplicantStateData
    {
        public HotSpotSupplicantState CurrentState { get; set; }
        public HotSpotSupplicantState PreviousState { get; set; }
    }
}
