/*
 * Data contracts for reading a users endpoint response: UserResponse holds a User500px under the
 * "user" key. Members without an explicit Name map to their own property names, so the lower-case
 * and snake_case spellings must match the JSON keys exactly.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    //
    // Summary:
    //     For deserializing result from /v1/users endpoints
    //
    // Remarks:
    //     https://github.com/500px/api-documentation/blob/master/endpoints/user/get_v1_users.md
    [DataContract]
    public class UserResponse
    {
        [DataMember(Name = "user")]
        public User500px user { get; set; }
    }

    //
    // Summary:
    //     For serializing to 500px API
    //
    // Remarks:
    //     https://github.com/500px/api-documentation/blob/master/basics/formats_and_terms.md#user
    [DataContract]
    public class User500px
    {
        [DataMember]
        public Int64 id { get; set; }

        [DataMember]
        public String username { get; set; }

        [DataMember]
        public String firstname { get; set; }

        [DataMember]
        public String lastname { get; set; }

        // https://github.com/500px/api-documentation/blob/master/upload/rate_limit.md
        [DataMember]
        public int? upload_limit { get; set; }

        /// <summary>
        /// Not nullable, unlike upload_limit, so an absent value leaves the default
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime upload_limit_expiry { get; set; }


        // https://github.com/500px/api-documentation/blob/master/basics/formats_and_terms.md#upgrade_status-1
        [DataMember]
        public int upgrade_status { get; set; }
    }
}
