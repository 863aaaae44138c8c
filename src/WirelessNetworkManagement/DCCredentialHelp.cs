/*
 * Static checks for HotSpot 2.0 credential and network data. VerifyCredentialData checks a
 * DCCredential field by field and returns the first failing DCCredentialVerificationResult. It can
 * also run the two duplicate searches against an existing list. The CheckNotEqual methods compare
 * two network lists position by position and go down into each network's supported-realm list, so
 * a reordered list counts as changed. CheckExistRealmName tells whether a network has a matching
 * stored credential, and IsFetchedAllData tells whether every listed network has its realms
 * fetched.
 */
using System;
using System.Collections.ObjectModel;
using Brilerel.Infrastructure;
using Brilerel.WirelessNetworkManagement.Models;

namespace Brilerel.WirelessNetworkManagement {
    public static class DCCredentialHelp {
        /// <summary>
        /// Checks run in a fixed order and the first failure wins, so a credential whose name and
        /// realm are both empty reports only InvalidCredentialName. Name and realm also reject
        /// whitespace-only text, while username, password and CA certificate reject only null or
        /// empty.
        /// </summary>
        public static DCCredentialVerificationResult VerifyCredentialData( DCCredential credential, ObservableCollection<DCCredential> credentialList,bool isCheckDuplicate) {
            if ( credential == null )
            {
                throw new ArgumentNullException( "credential" );
            }

            String value = credential.CredentialName;
            if ( String.IsNullOrEmpty( value ) || value.Trim().Length == 0 )
            {
                return DCCredentialVerificationResult.InvalidCredentialName;
            }

            value = credential.RealName;
            if ( String.IsNullOrEmpty( value ) || value.Trim().Length == 0 )
            {
                return DCCredentialVerificationResult.InvalidRealmName;
            }

            CREapMethod eapMethod = credential.CredentialEapMethod;
            if (eapMethod == CREapMethod.EAP_Invalid )
            {
                return DCCredentialVerificationResult.InvalidEapMethod;
            }

            
            // Only EAPTTLS requires a username and password, and only EAPTLS requires a CA
            // certificate. Any other valid method passes with those fields empty.
            if (eapMethod == CREapMethod.EAPTTLS )
            {
                value = credential.Username;
                if ( String.IsNullOrEmpty( value ) )
                {
                    return DCCredentialVerificationResult.InvalidUserName;
                }
                value = credential.Password;
                if ( String.IsNullOrEmpty( value ) )
                {
                    return DCCredentialVerificationResult.InvalidPassword;
                }
            }else if (eapMethod ==CREapMethod.EAPTLS )
            {
                value = credential.CaCert;
                if ( String.IsNullOrEmpty( value ) )
                {
                    return DCCredentialVerificationResult.InvalidCaCert;
                }
            }
            if (isCheckDuplicate)
            {
                // Passing true makes any entry with an equal name a duplicate whatever its Id, so
                // the list must not already hold the credential being checked.
                if ( FindDuplicateNameAndAuthType( credential, credentialList, true ) )
                {
                    return DCCredentialVerificationResult.DupliacteCredentialName;
                }

                if ( FindDuplicateRealmNameAndAuthType( credential, credentialList) )
                {
                    return DCCredentialVerificationResult.DupliacteRealmName;
                }
            }


            return DCCredentialVerificationResult.NoError;
        }

        /// <summary>
        /// Names are compared with String.Equals, which is ordinal and case-sensitive. With
        /// isCheckSelf false, an entry with the same Id is skipped, so an edited credential does
        /// not match its own stored copy. The credential's name must be non-null or Equals throws.
        /// </summary>
        public static bool FindDuplicateNameAndAuthType(DCCredential credential,
            ObservableCollection<DCCredential> credentialList,bool isCheckSelf)
        {
            if (null==credentialList||credentialList.Count==0)
            {
                return false;
            }
            for ( int i = 0; i < credentialList.Count; i++ )
            {
                if (credential.CredentialName.Equals(credentialList[i].CredentialName))
                {
                    if (isCheckSelf)
                    {
                        return true;
                    } else
                    {
                        if (credential.Id != credentialList[i].Id)
                        {
                            return true;
                        }
                    }

                }
            }
            return false;
        }

        public static Boolean FindDuplicateRealmNameAndAuthType(DCCredential credential,
            ObservableCollection<DCCredential> credentialList)
        {
            if ( null == credentialList || credentialList.Count == 0 )
            {
                return false;
            }
            for ( int i = 0; i < credentialList.Count; i++ )
            {
                // A realm is a duplicate only together with the same EAP method, so one realm name
                // may appear once under EAPTLS and once under EAPTTLS.
                if ( credential.RealName.Equals( credentialList[ i ].RealName ) &&
                    credential.CredentialEapMethod==credentialList[i].CredentialEapMethod)
                {
                    return true;
                }
            }
            return false;
        }
        public static Boolean CheckNotEqualNetworkList( ObservableCollection<HotSpot20Network> src,
           ObservableCollection<HotSpot20Network> des ) {
            // A null on either side or a count mismatch reports a difference, even when both lists
            // are null.
            if ( src == null || des == null || src.Count != des.Count ) {
                return true;
            }

            for ( int i = 0; i < src.Count; i++ ) {
                if (IsNotEqualNetwork( src[ i ], des[ i ] )) {
                    return true;
                }
            }
            return false;
        }

        private static Boolean IsNotEqualNetwork( HotSpot20Network src, HotSpot20Network des ) {
            // Stops at the first differing field, so the realm lists are compared only when all
            // the scalar fields match.
            return src.NetWorkName != des.NetWorkName ||
                   src.IsConnected != des.IsConnected ||
                   src.NetworkType != des.NetworkType ||
                   src.IsInternetAccess != des.IsInternetAccess||
                   CheckNotEqualSupportRealmList(src.SupportRealmList,des.SupportRealmList);
        }

        private static Boolean CheckNotEqualSupportRealmList(ObservableCollection<HotSpot20NetworkSupportInfo> src,
           ObservableCollection<HotSpot20NetworkSupportInfo> des) {
            // Unlike the network-list check, two null realm lists count as equal here.
            if (src == null && des == null) {
                return false;
            }
            if (src == null|| des == null || src.Count !=des.Count) {
                return true;
            }

            for (int i = 0; i<src.Count; i++) {
                if (IsNotEqualSupportRealm(src[i], des[i])) {
                    return true;
                }
            }
            return false;
        }

        private static Boolean IsNotEqualSupportRealm(HotSpot20NetworkSupportInfo src, HotSpot20NetworkSupportInfo des) {
            return src.RealmName != des.RealmName || src.CredentialEapMethod != des.CredentialEapMethod;
        }

        /// <summary>
        /// Returns true when any supported realm matches any credential on both realm name and EAP
        /// method. The break leaves only the inner loop, but once set the flag stays true.
        /// SelectedNetwork must be non-null.
        /// </summary>
        public static Boolean CheckExistRealmName( ObservableCollection<DCCredential> NetworkCredentials, HotSpot20Network SelectedNetwork ) {

            Boolean isExistRealm = false;
            if ( null == NetworkCredentials || NetworkCredentials.Count == 0 ) {
                return false;
            }
            if ( SelectedNetwork.SupportRealmList == null || SelectedNetwork.SupportRealmList.Count == 0 ) {
                return false;
            }
            foreach ( HotSpot20NetworkSupportInfo item in SelectedNetwork.SupportRealmList ) {
                foreach ( DCCredential credential in NetworkCredentials ) {
                    if ( item.RealmName == credential.RealName && item.CredentialEapMethod == credential.CredentialEapMethod) {
                        isExistRealm = true;
                        break;
                    }
                }
            }

            return isExistRealm;
        }
        public static Boolean IsFetchedAllData( ObservableCollection<HotSpot20Network> HotSpotNetworkList ) {
            // A null or empty list gives false, so "all fetched" is never true for nothing.
            if ( null == HotSpotNetworkList || 0 == HotSpotNetworkList.Count ) {
                return false;
            }
            foreach ( HotSpot20Network item in HotSpotNetworkList ) {
                if ( !item.RealmFetched ) {
                    return false;
                }
            }
            return true;
        }
    }
}
