/*
 * Paginated query for all FormResource rows, with no members of its own, answered by a
 * PaginatedList.
 */
using LANBERO.Application.UseCases;
using MediatR;
using LANBERO.Shared.Models;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Application.UseCases.FormResources.Queries;

public class GetAllFormResources : PaginatedRequest, IRequest<PaginatedList<FormResource>>;
