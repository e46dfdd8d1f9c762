using System;
using System.Collections.Generic;
using QuaviNia.XTime.Common.Enum;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.SportAnalyse.User.App.Dtos
{
    /// <summary>
    /// The signed-in user and the cards they hold.
    /// </summary>
    public class UsersDto : EntityDto<Guid>
    {
        public string UserName { get; set; }

        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public Sex Sex { get; set; }

        public string Avatar { get; set; }

        /// <summary>
        /// The latest valid card of each enabled card group.
        /// </summary>
        public List<UserVipCard> VipCards { get; set; }
    }

    /// <summary>
    /// A card a user holds, by its group.
    /// </summary>
    public class UserVipCard
    {
        public DateTime ExpirationTime { get; set; }

        public string GroupCode { get; set; }

        public string GroupTitle { get; set; }
    }
}
