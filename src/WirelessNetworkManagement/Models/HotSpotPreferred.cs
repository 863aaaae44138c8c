/*
 * Plain data carriers with no logic: a preferred-profile query result, a preferred profile's id,
 * type and name, a credential's place in an ordering, and the fields used to set a preferred
 * profile.
 */
namespace Brilerel.WirelessNetworkManagement.Models
{
    public class GetPreferredInfo
    {
        public int HasPreferred { get; set; }

        public DCPreferred PreferredProfile { get; set; }
    }

    public class DCPreferred
    {
        public int Id { get; set; }

        public ProfileType OriginalType { get; set; }

        public string PreferredName { get; set; }
    }

    public class OrderCredential
    {
        public int Id { get; set; }

        public int Order { get; set; }

        public string CredentialName { get; set; }
    }

    public class SetPreferedInfo
    {
        public int Id { get; set; }

        public ProfileType Type { get; set; }

        public string Name { get; set; }
    }
}
