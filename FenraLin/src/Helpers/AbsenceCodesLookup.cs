/*
 * Maps a numeric absence code to an AbsenceGroup through one of two fixed tables, chosen by the
 * isFinance flag. Codes of 100 or more skip the tables: Get returns RequireOnlineCheck and
 * HasAbsenceCode returns true. A code below 100 that is not in the chosen table gives Other from
 * Get and false from HasAbsenceCode, so the two methods agree on which codes are known. Both
 * tables are filled once, when the class is first used, and nothing writes to them afterwards.
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Models.Enums;

namespace FenraLin.Helpers
{
    public static class AbsenceCodesLookup
    {


        /// <summary>
        /// Table used when isFinance is true; it holds only Unpaid and VacationPaid entries. The
        /// same code can mean different things in the two tables: 13 is Unpaid here but
        /// VacationPaid in standardLookup, and 32 is VacationPaid here but Unpaid there. The
        /// initializer calls Add for each entry, so listing a code twice throws during type
        /// initialization, and every later call into the class then fails.
        /// </summary>
        static Dictionary<int, AbsenceGroup> financeLookup =
            new Dictionary<int, AbsenceGroup>()
            {
                //Unpaid
                {49, AbsenceGroup.Unpaid },
                {50, AbsenceGroup.Unpaid },
                {60, AbsenceGroup.Unpaid },
                {3, AbsenceGroup.Unpaid },
                {13, AbsenceGroup.Unpaid },
                {14, AbsenceGroup.Unpaid },
                {15, AbsenceGroup.Unpaid },
                {18, AbsenceGroup.Unpaid },
                {19, AbsenceGroup.Unpaid },
                {20, AbsenceGroup.Unpaid },
                {26, AbsenceGroup.Unpaid },
                {27, AbsenceGroup.Unpaid },
                {45, AbsenceGroup.Unpaid },
                {46, AbsenceGroup.Unpaid },
                {47, AbsenceGroup.Unpaid },
                {48, AbsenceGroup.Unpaid },
                {55, AbsenceGroup.Unpaid },
                {56, AbsenceGroup.Unpaid },
                {57, AbsenceGroup.Unpaid },
                {98, AbsenceGroup.Unpaid },
                {99, AbsenceGroup.Unpaid },
                {58, AbsenceGroup.Unpaid },
                {51, AbsenceGroup.Unpaid },
                {52, AbsenceGroup.Unpaid },
                {59, AbsenceGroup.Unpaid },
                {96, AbsenceGroup.Unpaid },
                {77, AbsenceGroup.Unpaid },
                {91, AbsenceGroup.Unpaid },
                {92, AbsenceGroup.Unpaid },
                {93, AbsenceGroup.Unpaid },

                // Vacation paid
                {90, AbsenceGroup.VacationPaid },
                {9, AbsenceGroup.VacationPaid },
                {10, AbsenceGroup.VacationPaid },
                {11, AbsenceGroup.VacationPaid },
                {12, AbsenceGroup.VacationPaid },
                {21, AbsenceGroup.VacationPaid },
                {28, AbsenceGroup.VacationPaid },
                {32, AbsenceGroup.VacationPaid },
                {33, AbsenceGroup.VacationPaid },
                {29, AbsenceGroup.VacationPaid },
                {81, AbsenceGroup.VacationPaid },
                {82, AbsenceGroup.VacationPaid },
                {84, AbsenceGroup.VacationPaid },
            };

        /// <summary>
        /// Table used when isFinance is false, and the only one with Health entries (76 and 80);
        /// the same duplicate-key rule applies here.
        /// </summary>
        static Dictionary<int, AbsenceGroup> standardLookup =
            new Dictionary<int, AbsenceGroup>()
            {
                //Unpaid
            {40, AbsenceGroup.Unpaid },
            {41, AbsenceGroup.Unpaid },
            {42, AbsenceGroup.Unpaid },
            {43, AbsenceGroup.Unpaid },
            {47, AbsenceGroup.Unpaid },
            {48, AbsenceGroup.Unpaid },
            {49, AbsenceGroup.Unpaid },
            {50, AbsenceGroup.Unpaid },
            {60, AbsenceGroup.Unpaid },
            {61, AbsenceGroup.Unpaid },
            {62, AbsenceGroup.Unpaid },
            {63, AbsenceGroup.Unpaid },
            {93, AbsenceGroup.Unpaid },
            {30, AbsenceGroup.Unpaid },
            {31, AbsenceGroup.Unpaid },
            {32, AbsenceGroup.Unpaid },
            {44, AbsenceGroup.Unpaid },
            {45, AbsenceGroup.Unpaid },
            {52, AbsenceGroup.Unpaid },
            {70, AbsenceGroup.Unpaid },
            {71, AbsenceGroup.Unpaid },
            {72, AbsenceGroup.Unpaid },
            {75, AbsenceGroup.Unpaid },
            {91, AbsenceGroup.Unpaid },
            {92, AbsenceGroup.Unpaid },

            // Vacation paid
            {90, AbsenceGroup.VacationPaid },
            {10, AbsenceGroup.VacationPaid },
            {12, AbsenceGroup.VacationPaid },
            {13, AbsenceGroup.VacationPaid },
            {14, AbsenceGroup.VacationPaid },
            {15, AbsenceGroup.VacationPaid },
            {16, AbsenceGroup.VacationPaid },
            {17, AbsenceGroup.VacationPaid },
            {18, AbsenceGroup.VacationPaid },
            {19, AbsenceGroup.VacationPaid },
            {20, AbsenceGroup.VacationPaid },
            {21, AbsenceGroup.VacationPaid },
            {22, AbsenceGroup.VacationPaid },
            {23, AbsenceGroup.VacationPaid },
            {24, AbsenceGroup.VacationPaid },
            {25, AbsenceGroup.VacationPaid },
            {26, AbsenceGroup.VacationPaid },
            {27, AbsenceGroup.VacationPaid },
            {28, AbsenceGroup.VacationPaid },
            {29, AbsenceGroup.VacationPaid },
            {33, AbsenceGroup.VacationPaid },
            {35, AbsenceGroup.VacationPaid },
            {81, AbsenceGroup.VacationPaid },
            {82, AbsenceGroup.VacationPaid },
            {87, AbsenceGroup.VacationPaid },

            // Health
            {76, AbsenceGroup.Health },
            {80, AbsenceGroup.Health },
        };


        public static AbsenceGroup Get(int id, bool isFinance)
        {
            // The range check runs before any lookup, so 150 gives RequireOnlineCheck for either
            // flag even though no table holds it; negative codes still go to the table and come
            // back as Other.
            if (id >= 100) return AbsenceGroup.RequireOnlineCheck;

            try
            {
                // A code missing from the chosen table makes the indexer throw
                // KeyNotFoundException; for example, Get(5, false) finds no 5 in standardLookup
                // and ends in the catch.
                return isFinance ? financeLookup[id] : standardLookup[id];
            }
            catch (Exception)
            {
                // Any exception, not only a missing key, is reported as Other.
                return AbsenceGroup.Other;
            }
        }

        public static bool HasAbsenceCode(int id, bool isFinance)
        {
            if (id >= 100) return true;

            // ContainsKey answers the same question as Get without throwing: Get(76, true) is
            // Other and HasAbsenceCode(76, true) is false, since 76 is only in standardLookup.
            return isFinance ? financeLookup.ContainsKey(id) : standardLookup.ContainsKey(id);
        }
    }
}
