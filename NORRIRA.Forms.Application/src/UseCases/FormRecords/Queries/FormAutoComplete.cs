/*
 * Paginated MediatR query with no members of its own, answered by a PaginatedList of FormRecord.
 */
using LANBERO.Application.UseCases;
using MediatR;
using LANBERO.Shared.Models;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.Application.UseCases.FormRecords.Queries;

public class FormAutoComplete : PaginatedRequest, IRequest<PaginatedList<FormRecord>>;
