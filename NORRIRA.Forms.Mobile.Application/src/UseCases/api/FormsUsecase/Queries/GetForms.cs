using AutoMapper;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDTO;
using MediatR;
using NORRIRA.Forms.Shared.Models;
using LANBERO.Shared.Models;

namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Queries;
// Get with pagination
public record GetForms(int PageNumber = 1, int PageSize = 12) : IRequest<PaginatedList<FormDetailsResponseDto>>;
