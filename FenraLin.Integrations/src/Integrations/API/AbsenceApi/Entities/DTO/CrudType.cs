/*
 * Bit flags naming which create, read, update and delete operations apply.
 */
using System;

namespace FenraLin.Integrations.API.AbsenceApi.Entities.DTO
{
    [Flags]
    public enum CrudType
    {
        None = 0,
        Create = 1,
        Read = 2,
        Update = 4,
        Delete = 8,
        All = Create | Read | Update | Delete
    }
}
