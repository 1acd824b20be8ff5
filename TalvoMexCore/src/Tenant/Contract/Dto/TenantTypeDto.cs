/*
 * Describes a tenant type by display label, enum value and image URL. ToString returns Label, so
 * converting it to text gives the display name.
 */
using System;
using System.Collections.Generic;

namespace TalvoMex.Core.Tenant.Contract.Dto
{
    public class TenantTypeDto
    {
        public string Label { get; set; }

        public TenantType Type { get; set; }

        public override string ToString()
        {
            return Label;
        }
        public string ImageUrl { get; set; }
    }
    public class TenantTypeResultDto
    {
        public List<TenantTypeDto> Organizations { get; set; }
    }
}
