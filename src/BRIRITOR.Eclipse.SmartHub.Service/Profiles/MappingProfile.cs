/*
 * Sets up AutoMapper maps. A token response becomes an auth token entity whose expiry is computed
 * at mapping time. A server connection API model maps to and from its entity, and mapping to the
 * entity stamps the update time.
 */
using AutoMapper;
using System;
using BRIRITOR.Eclipse.SmartHub.Service.DTOs;
using BRIRITOR.Eclipse.SmartHub.Common.Model.ClientService;
using BRIRITOR.Eclipse.SmartHub.Data.Entities;

namespace BRIRITOR.Eclipse.SmartHub.Service.Profiles;

public class MappingProfile : Profile
{
    public MappingProfile()
    {
        CreateMap<TokenResponseDto, BRIRITOR.Eclipse.SmartHub.Data.Entities.AuthToken>()
            .ForMember(t => t.ExpiredAt, m => m.MapFrom(t => DateTime.UtcNow.AddSeconds(t.ExpiresIn - 15)))
            .ForMember(t => t.RefreshToken, m => m.MapFrom(t => t.RefreshToken.Trim()));

        CreateMap<ServerConnectionApiModel, BRIRITOR.Eclipse.SmartHub.Data.Entities.ServerConnection>()
            .ForMember(dest => dest.UpdatedAt, opt => opt.MapFrom(src => DateTime.UtcNow))
            .ReverseMap();
    }
}
