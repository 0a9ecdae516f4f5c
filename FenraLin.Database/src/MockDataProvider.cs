/*
 * Seeds the database with a fixed set of sample records through a group of injected action
 * objects. The records cover projects, salary types and salary entries, absence types, users,
 * real-time balances, vacation, sick leave and company absence entries, and employee salary
 * entries. The constructor stores the twelve actions and sets MuteProviderRequests on each of them
 * and LocalUpdate on three, so those settings are in place before any record is written. Populate
 * is the only public entry point: it calls Clean on the database action, then runs the private
 * Populate steps in a fixed order, handing the saved salary types to the salary steps and the sick
 * leave list to the audit step. Entry dates come from DateTimeOffset.Now at the moment each object
 * is built, while project dates are fixed calendar days.
 */
using FenraLin.Database.Models;
using FenraLin.Database.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using FenraLin.Database.Actions;
using FenraLin.Models;

namespace FenraLin.Database
{
    /// <summary>
    /// Builds sample objects in memory and hands each one to the matching action's Save. The
    /// instance keeps no state of its own beyond the action references, so every record it writes
    /// comes from literals and loop counters in the methods below.
    /// </summary>
    public class MockDataProvider : IDisposable
    {
        /// <summary>
        /// Readonly references set once in the constructor. Each Populate step uses only the action
        /// for its own record kind, and Populate reaches the database action only for the initial
        /// Clean call.
        /// </summary>
        readonly UserAction _userAction;
        readonly RealTimeBalanceAction _realTimeBalanceAction;
        readonly VacationEntryAction _vacationEntryAction;
        readonly SickLeaveEntryAction _sickLeaveEntryAction;
        readonly CompanyAbsenceEntryAction _companyAbsenceEntryAction;
        readonly AbsenceTypeAction _absenceTypeAction;
        readonly SalaryTypeAction _salaryTypeAction;
        readonly SalaryEntryAction _salaryEntryAction;
        readonly EmployeeSalaryEntryAction _employeeSalaryEntryAction;
        readonly AuditAction _auditAction;
        readonly DatabaseAction _databaseAction;
        readonly ProjectAction _projectAction;

        /// <summary>
        /// Takes one action per record kind and sets their flags at once. Every argument must be
        /// non-null: a null action makes its flag assignment throw a NullReferenceException, so
        /// construction fails before any field can be used.
        /// </summary>
        public MockDataProvider(
            UserAction userAction,
            RealTimeBalanceAction realTimeBalanceAction,
            VacationEntryAction vacationEntryAction,
            SickLeaveEntryAction sickLeaveEntryAction,
            CompanyAbsenceEntryAction companyAbsenceEntryAction,
            AbsenceTypeAction absenceTypeAction,
            SalaryTypeAction salaryTypeAction,
            SalaryEntryAction salaryEntryAction,
            EmployeeSalaryEntryAction employeeSalaryEntryAction,
            AuditAction auditAction,
            DatabaseAction databaseAction,
            ProjectAction projectAction)
        {
            _userAction = userAction;
            // MuteProviderRequests is set on every action in this constructor, the database action
            // included, so no Save or Clean issued by Populate runs with the flag off.
            _userAction.MuteProviderRequests = true;

            _realTimeBalanceAction = realTimeBalanceAction;
            _realTimeBalanceAction.MuteProviderRequests = true;

            _vacationEntryAction = vacationEntryAction;
            _vacationEntryAction.MuteProviderRequests = true;
            // LocalUpdate is set only for the vacation, sick leave and salary entry actions. The
            // other nine actions keep whatever LocalUpdate value, if any, they were given, so an
            // action added here needs its own decision on this flag.
            _vacationEntryAction.LocalUpdate = true;

            _sickLeaveEntryAction = sickLeaveEntryAction;
            _sickLeaveEntryAction.MuteProviderRequests = true;
            _sickLeaveEntryAction.LocalUpdate = true;

            _salaryEntryAction = salaryEntryAction;
            _salaryEntryAction.MuteProviderRequests = true;
            _salaryEntryAction.LocalUpdate = true;

            _employeeSalaryEntryAction = employeeSalaryEntryAction;
            _employeeSalaryEntryAction.MuteProviderRequests = true;

            _companyAbsenceEntryAction = companyAbsenceEntryAction;
            _companyAbsenceEntryAction.MuteProviderRequests = true;

            _absenceTypeAction = absenceTypeAction;
            _absenceTypeAction.MuteProviderRequests = true;

            _salaryTypeAction = salaryTypeAction;
            _salaryTypeAction.MuteProviderRequests = true;

            _projectAction = projectAction;
            _projectAction.MuteProviderRequests = true;

            _auditAction = auditAction;
            _auditAction.MuteProviderRequests = true;

            _databaseAction = databaseAction;
            _databaseAction.MuteProviderRequests = true;
        }

        /// <summary>
        /// Calls Dispose on the held actions one after another. The null-conditional operator skips
        /// a null field instead of throwing.
        /// </summary>
        public void Dispose()
        {
            _userAction?.Dispose();
            _realTimeBalanceAction?.Dispose();
            _vacationEntryAction?.Dispose();
            _sickLeaveEntryAction?.Dispose();
            _companyAbsenceEntryAction?.Dispose();
            _auditAction?.Dispose();
            _salaryEntryAction?.Dispose();
            _salaryTypeAction?.Dispose();
            _projectAction?.Dispose();
            _employeeSalaryEntryAction?.Dispose();

            // Tells the garbage collector not to call a finalizer for this object, the standard
            // closing step of a Dispose method; the class itself declares no finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs the whole seeding in one pass and returns nothing, so callers read the results back
        /// through the actions or the database. The steps run in sequence with no error handling,
        /// so an exception from any Save stops all remaining steps.
        /// </summary>
        public void Populate()
        {
            // Clean(true) is called before any Save, so whatever it clears is gone before the
            // sample records are written. What the true argument selects is decided inside
            // DatabaseAction.
            _databaseAction.Clean(true);
            
            // Projects are written first. They carry absence and salary codes only as string
            // literals, not as values looked up from the types saved later.
            PopulateProjects();
            // The salary type list has to be built before PopulateSalaryEntries, which takes the
            // first Currency and the first Hour type from it to fill SalaryId. Swapping the two
            // calls would not compile, because salaryTypes is declared on this line.
            var salaryTypes = PopulateSalaryTypes();
            PopulateSalaryEntries(salaryTypes);
            // Absence types are saved before any vacation, sick leave or company absence entry.
            // Every number passed as the second Save argument in those steps (1 to 7 and 101 to
            // 103) equals an AbsenceCode value written here.
            PopulateAbsenseTypes();
            var users = PopulateUsers();
            PopulateRealTimeBalances();
            PopulateVacationEntries();
            PopulateCompanyAbsenceEntries();
            // The sick leave entries are collected so the same list, in save order, can be passed
            // to PopulateAudits on the next line.
            var sickLeaveEntries = PopulateSickLeaveEntries();
            PopulateAudits(sickLeaveEntries);
            // Employee salary entries are written last; each one carries its own
            // EmployeeSalaryType object built inside that method.
            PopulateEmployeeSalaryEntryActions(salaryTypes);
        }

        /// <summary>
        /// Writes 25 employee salary entries that share the same placeholder texts and fixed
        /// numbers. The loop counter i varies GroupId, SalaryId, ProcessedSalaryId,
        /// SalaryRegistrationTypeNumber, the salary type Code, the element GroupIds and the Save
        /// arguments.
        /// </summary>
        private void PopulateEmployeeSalaryEntryActions(IReadOnlyCollection<SalaryType> salaryTypes)
        {
            // i runs from 0 to 24, so GroupId takes the strings "0" to "24" and no two entries
            // share a SalaryId or ProcessedSalaryId.
            for (var i = 0; i < 25; ++i)
            {
                // StartDate, ProcessedDate, LastUpdated and AuditTrail each read
                // DateTimeOffset.Now separately, so they can differ by a few ticks. EndDate is
                // DateTimeOffset.MaxValue, so the entry has no practical end. The nested
                // EmployeeSalaryType gets Code = i, but its Id and Name are both "25" for every
                // entry.
                var employee = new EmployeeSalaryEntry
                {
                    FirstName = "blah",
                    LastName = "Blahson",
                    Initials = "bb",
                    Name = "thing here",
                    SalaryItemDescription = "mmm that's that good stuff.",
                    GroupId = i.ToString(),
                    StartDate = DateTimeOffset.Now,
                    EndDate = DateTimeOffset.MaxValue,
                    ProcessedDate = DateTimeOffset.Now,
                    LastUpdated = DateTimeOffset.Now,
                    UpdatedBy = "me",
                    AuditTrail = DateTimeOffset.Now,
                    Comment = "hi",
                    Enter = "?",
                    Frequency = 1,
                    AccountNumber = "6",
                    EmployeeId = 23,
                    EmployerId = 2,
                    ProjectId = -1,
                    RecipientsDepartment = "who knows",
                    RegistrationNumber = 23,
                    RejectionComment = "no",
                    SettlementMethod = "tthings happem",
                    ChangeReasonCode = "we don't like it",
                    SalaryId = i,
                    ApprovalStatus = ApprovalStatus.Pending,
                    ProcessedSalaryId = i,
                    RecipientsAggreementNo = "hey",
                    SenderCustomerNo = "yeah",
                    SettlementTypeNo = 1,
                    ServiceAgencyId = 247,
                    SalaryRegistrationTypeNumber = i.ToString(),
                    SyncStatus = SyncStatus.Success,
                    SyncAction = SyncAction.None,
                    SalaryType = new EmployeeSalaryType
                    {
                        Code = i,
                        Id = 25.ToString(),
                        LastUpdated = DateTimeOffset.Now,
                        Name = 25.ToString(),
                        ResourceType = ResourceType.Amount
                    }
                };

                // Adds 15 identical elements per entry, 375 in total across the 25 entries. Each
                // element's GroupId repeats the entry's GroupId, so for i = 3 all 15 elements
                // carry "3".
                for (var j = 0; j < 15; ++j)
                {
                    var temp = new SalaryRegistrationElement
                    {
                        ServiceAgencyId = 247,
                        Value = 23.ToString(),
                        ElementType = SalaryInputType.Units,
                        Description = "DKK",
                        GroupId = i.ToString()
                    };
                    // Add works only if EmployeeSalaryEntry creates its Elements collection
                    // itself, since nothing here assigns one. A null Elements would throw here on
                    // the first pass.
                    employee.Elements.Add(temp);
                }

                // Saves the entry with i as the second argument, its string form as the third and
                // -1 as the fourth, so for i = 7 the call is Save(employee, 7, "7", -1). The
                // elements travel inside the same object.
                _employeeSalaryEntryAction.Save(employee, i, i.ToString(), -1);
            }
        }

        /// <summary>
        /// Builds five salary types with codes 1, 2, 3, 4 and 9011, saving each one and keeping it
        /// in the returned list in the same order. Codes 1 and 2 use Hour; codes 3, 4 and 9011 use
        /// Currency.
        /// </summary>
        private List<SalaryType> PopulateSalaryTypes()
        {
            var salaryTypes = new List<SalaryType>();
            // The same local temp is reused for each type. Each block assigns a new object before
            // Add and Save, so the list ends up holding five distinct entries.
            var temp = new SalaryType
            {
                Code = 1,
                Name = "Engangstillæg",
                ResourceType = ResourceType.Hour
            };
            salaryTypes.Add(temp);
            _salaryTypeAction.Save(temp);

            temp = new SalaryType
            {
                Code = 2,
                Name = "Loyalitetstillæg",
                ResourceType = ResourceType.Hour
            };
            salaryTypes.Add(temp);
            _salaryTypeAction.Save(temp);

            temp = new SalaryType
            {
                Code = 3,
                Name = "Værdi af fri bil",
                ResourceType = ResourceType.Currency
            };
            salaryTypes.Add(temp);
            _salaryTypeAction.Save(temp);

            temp = new SalaryType
            {
                Code = 4,
                Name = "Diæter",
                ResourceType = ResourceType.Currency
            };
            salaryTypes.Add(temp);
            _salaryTypeAction.Save(temp);

            // Code 9011 is the only salary type outside 1 to 4. As a Currency type it comes after
            // code 3 in the list, so the Currency lookup in PopulateSalaryEntries never reaches
            // it.
            temp = new SalaryType
            {
                Code = 9011,
                Name = "Kørselsgodgørelse",
                ResourceType = ResourceType.Currency
            };
            salaryTypes.Add(temp);
            _salaryTypeAction.Save(temp);
            
            // The list order decides which types PopulateSalaryEntries picks, because it takes the
            // first match of each resource type. Inserting a type above an existing one of the
            // same resource type changes the SalaryId written there.
            return salaryTypes;
        }

        /// <summary>
        /// Writes eight salary entries with GroupId "1" to "8", each pointing at one of two salary
        /// type codes. All of them pass null as the second Save argument, and the fourth argument
        /// is 1, 2, 567 or -1.
        /// </summary>
        private void PopulateSalaryEntries(IReadOnlyCollection<SalaryType> salaryTypes)
        {
            // FirstOrDefault returns the first match in list order. With the list from
            // PopulateSalaryTypes, currencyType has code 3 and hourType has code 1, so every
            // SalaryId below is 3 or 1.
            var currencyType = salaryTypes.FirstOrDefault(Type => Type.ResourceType == ResourceType.Currency);
            var hourType = salaryTypes.FirstOrDefault(type => type.ResourceType == ResourceType.Hour);

            // FromDate is seven days before the run and ToDate is the current time, so this entry
            // spans the past week. Every entry here is Pending except the last, which is Rejected.
            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "1",
                FromDate = DateTimeOffset.Now.AddDays(-7),
                ToDate = DateTimeOffset.Now,
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 7.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = currencyType.Code
            }, null, 1);

            // Dates are day offsets from the moment of the run. Entry 2 covers 15 to 13 days ago,
            // and entries 3 to 7 all lie in the future.
            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "2",
                FromDate = DateTimeOffset.Now.AddDays(-15),
                ToDate = DateTimeOffset.Now.AddDays(-13),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 17.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = hourType.Code
            }, null, 2);

            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "3",
                FromDate = DateTimeOffset.Now.AddDays(10),
                ToDate = DateTimeOffset.Now.AddDays(11),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 1.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = hourType.Code
            }, null, 1);

            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "4",
                FromDate = DateTimeOffset.Now.AddDays(14),
                ToDate = DateTimeOffset.Now.AddDays(17),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 3.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = hourType.Code
            }, null, 2);

            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "5",
                FromDate = DateTimeOffset.Now.AddDays(12),
                ToDate = DateTimeOffset.Now.AddDays(13),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 1.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = currencyType.Code
            }, null, 567);

            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "6",
                FromDate = DateTimeOffset.Now.AddDays(2),
                ToDate = DateTimeOffset.Now.AddDays(3),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 1.00f,
                Updated = DateTimeOffset.Now,
                SalaryId = currencyType.Code
            }, null, -1);

            // FromDate and ToDate both add four days, so the range starts and ends on the same
            // day, apart only by the ticks between the two Now reads.
            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "7",
                FromDate = DateTimeOffset.Now.AddDays(4),
                ToDate = DateTimeOffset.Now.AddDays(4),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 4.50f,
                Updated = DateTimeOffset.Now,
                SalaryId = currencyType.Code
            }, null, -1);
            
            // The oldest salary entry: a single day 40 days back, Rejected, with Currency code 3.
            _salaryEntryAction.Save(new SalaryEntry
            {
                GroupId = "8",
                FromDate = DateTimeOffset.Now.AddDays(-40),
                ToDate = DateTimeOffset.Now.AddDays(-40),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                Value = 4.50f,
                Updated = DateTimeOffset.Now,
                SalaryId = currencyType.Code
            }, null, 2);
        }

        /// <summary>
        /// Writes eleven absence types in three groups: codes 1, 2, 3 and 7 are Sickness, 4, 5 and
        /// 6 are Vacation, and 101 to 104 are CompanyAbsence. The same numbers reappear as Save
        /// arguments in the entry steps and as strings in the project AbsenceCodes lists.
        /// </summary>
        private void PopulateAbsenseTypes()
        {
            // Each type also sets a ResourceType. Code 3 is the only one set to Undefined; the
            // rest use Day or Hour.
            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 1,
                Name = "Egen sygdom",
                ResourceType = ResourceType.Day,
                Group = AbsenceGroup.Sickness
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 2,
                Name = "Barn syg",
                ResourceType = ResourceType.Hour,
                Group = AbsenceGroup.Sickness
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 3,
                Name = "Covid-19",
                ResourceType = ResourceType.Undefined,
                Group = AbsenceGroup.Sickness
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 4,
                Name = "Planlagt ferie",
                ResourceType = ResourceType.Day,
                Group = AbsenceGroup.Vacation
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 5,
                Name = "Ferie fravær",
                ResourceType = ResourceType.Hour,
                Group = AbsenceGroup.Vacation
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 6,
                Name = "Orlov",
                ResourceType = ResourceType.Day,
                Group = AbsenceGroup.Vacation
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 7,
                Name = "Sygdom med dagpenge timeløn",
                ResourceType = ResourceType.Hour,
                Group = AbsenceGroup.Sickness
            });

            // Codes from 101 upward form the CompanyAbsence group, leaving 8 to 100 unused here.
            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 101,
                Name = "Bordtennis",
                ResourceType = ResourceType.Hour,
                Group = AbsenceGroup.CompanyAbsence
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 102,
                Name = "Kaffe med kollega",
                ResourceType = ResourceType.Hour,
                Group = AbsenceGroup.CompanyAbsence
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 103,
                Name = "Random fridag",
                ResourceType = ResourceType.Day,
                Group = AbsenceGroup.CompanyAbsence
            });

            _absenceTypeAction.Save(new AbsenceType
            {
                AbsenceCode = 104,
                Name = "Overførsel af ferie",
                ResourceType = ResourceType.Day,
                Group = AbsenceGroup.CompanyAbsence
            });
        }

        /// <summary>
        /// Saves two non-leader users with employee numbers 1 and 2 under the same ServiceAgencyId
        /// and EmployerId, and returns them in save order.
        /// </summary>
        private List<User> PopulateUsers()
        {
            var users = new List<User>();

            var user = new User
            {
                ServiceAgencyId = 1247,
                EmployerId = 1,
                EmployeeNumber = 1,
                IsLeader = false,
                SsoId = "1000100001",
                GivenName = "Anna",
                SurName = "Testesen"
            };

            // Each user is saved before it is added to the list, and the local variable is then
            // pointed at a new object, so the list holds two separate users.
            _userAction.Save(user);
            users.Add(user);

            user = new User
            {
                ServiceAgencyId = 1247,
                EmployerId = 1,
                EmployeeNumber = 2,
                IsLeader = false,
                SsoId = "1000100002",
                GivenName = "Lars",
                SurName = "Prøvesen"
            };

            _userAction.Save(user);
            users.Add(user);

            return users;
        }

        /// <summary>
        /// Builds four real-time balances with their sub-balances in one array, then saves them in
        /// array order. Sub-balances get no Save call of their own here; they travel inside their
        /// parent object.
        /// </summary>
        private void PopulateRealTimeBalances()
        {
            // The array is turned into a list and walked by the foreach below. All four balances
            // share SetupCategoryId 1.
            var balances = new[]
            {
                // Timebank
                new RealTimeBalance
                {
                    SetupCategoryId = 1,
                    Icon = "Timebank",
                    BalanceUnit = 1, // Hour
                    BalanceUnitName = "Hours",
                    CustomerSpecificName = "Timebank",
                    CustomerSpecificHint = "Hej venner",
                    TotalPlanned = 12.00f,
                    TotalRemaining = 126.24f,
                    Updated = DateTimeOffset.Now,
                    RealTimeSubBalances =
                    {
                        new RealTimeSubBalance
                        {
                            // RealTimeSubBalances is filled by a collection initializer without
                            // new, which calls Add on the collection the balance already exposes,
                            // so RealTimeBalance must create it. Timebank's TotalRemaining of
                            // 126.24 is not the sum of these sub-balances, which is 1 + 3 + 2.24 =
                            // 6.24.
                            CustomerSpecificName = "Bank 1",
                            SubBalanceType = SubBalanceType.ConfigurationBased,
                            TotalRemaining = 1,
                            BalanceUnit = 1, // Hour
                            BalanceUnitName = "Hours"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Bank 2",
                            SubBalanceType = SubBalanceType.ConfigurationBased,
                            TotalRemaining = 3.00f,
                            BalanceUnit = 1, // Hour
                            BalanceUnitName = "Hours"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Bank 3",
                            SubBalanceType = SubBalanceType.ConfigurationBased,
                            TotalRemaining = 2.24f,
                            BalanceUnit = 1, // Hour
                            BalanceUnitName = "Hours"
                        }
                    }
                },

                // Feriedage
                new RealTimeBalance
                {
                    SetupCategoryId = 1,
                    Icon = "Feriedage",
                    BalanceUnit = 0, // Day
                    BalanceUnitName = "Days",
                    CustomerSpecificName = "Ferie inkl. 6. ferieuge + tilkøbt ferie",
                    CustomerSpecificHint = "If in a vacation is to be only not go to many negative vacation cause then not happy. Also if go maybe not negative then happy is on rise of more, because then inside of happy can become outside of happy!",
                    TotalPlanned = 150.129f,
                    TotalRemaining = 8,
                    Updated = DateTimeOffset.Now,
                    RealTimeSubBalances =
                    {
                        new RealTimeSubBalance
                        {
                            // Here the sub-balances add up to the parent total: 5 + (-2) + 3 + 2 =
                            // 8, matching TotalRemaining = 8. The current-year sub-balance below
                            // is the only negative balance value and the only one with a
                            // RealTimeSetupSubCategory.
                            CustomerSpecificName = "Feriedage",
                            SubBalanceType = SubBalanceType.PreviousYears,
                            TotalRemaining = 5,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Feriedage",
                            SubBalanceType = SubBalanceType.CurrentYear,
                            TotalRemaining = -2,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days",
                            RealTimeSetupSubCategory = new RealTimeSetupSubCategory
                            {
                                RemainingSalaryPart = 4643
                            }
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "6. ferieuge",
                            SubBalanceType = SubBalanceType.ConfigurationBased,
                            TotalRemaining = 3.00f,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Ikke rigtig behandlet",
                            SubBalanceType = SubBalanceType.MainCategoryAbsence,
                            TotalRemaining = 2.00f,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days"
                        }
                    }
                },

                // Omsorgsdage
                new RealTimeBalance
                {
                    SetupCategoryId = 1,
                    Icon = "Omsorgsdage",
                    CustomerSpecificName = "Omsorgsdage og den bliver rigtigt rigtig rigtig rigtig rgitg riggit godt odg odgodg odg odg odg odg odgo",
                    BalanceUnit = 0, // Day
                    BalanceUnitName = "Days",
                    TotalPlanned = 1f,
                    TotalRemaining = 6,
                    Updated = DateTimeOffset.Now,
                    RealTimeSubBalances =
                    {
                        new RealTimeSubBalance
                        {
                            // These two sub-balances set no SubBalanceType, so it keeps whatever
                            // default RealTimeSubBalance gives it. Their sum, 4 + 2 = 6, equals
                            // the parent TotalRemaining of 6.
                            CustomerSpecificName = "Omsorg for mig selv og alle mulige andre fordi ellers ved vi ikke hvor vi skal hen eller være mere",
                            TotalRemaining = 4.00f,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Omsorg for børn",
                            TotalRemaining = 2.00f,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Days"
                        }
                    }
                },

                // Specialferie
                new RealTimeBalance
                {
                    SetupCategoryId = 1,
                    Icon = "Feriedage",
                    CustomerSpecificName = "Specialferie",
                    CustomerSpecificHint = "If not can have normal vacation then special is for better use for me also for me. Is here to be yes",
                    BalanceUnit = 1, // Hour
                    BalanceUnitName = "Hours",
                    TotalPlanned = 2f,
                    TotalRemaining = 21,
                    Updated = DateTimeOffset.Now,
                    RealTimeSubBalances =
                    {
                        new RealTimeSubBalance
                        {
                            // Again no SubBalanceType is set. The three sub-balances sum to 12 + 3
                            // + 6 = 21, the parent's TotalRemaining. This balance reuses the Icon
                            // string of the second balance.
                            CustomerSpecificName = "Ferie for venner",
                            TotalRemaining = 12.00f,
                            BalanceUnit = 1, // Hour
                            BalanceUnitName = "Hours"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Den meget lange ferietekst som man ikke altid kan undgå",
                            TotalRemaining = 3.00f,
                            BalanceUnit = 1, // Hour
                            BalanceUnitName = "Hours"
                        },
                        new RealTimeSubBalance
                        {
                            CustomerSpecificName = "Den er gratis den her",
                            TotalRemaining = 6.00f,
                            BalanceUnit = 0, // Day
                            BalanceUnitName = "Hours"
                        }
                    }
                }
            }.ToList();

            foreach (var balance in balances)
            {
                // Each balance gets its own Save call, in array order: Timebank, Feriedage,
                // Omsorgsdage, Specialferie.
                _realTimeBalanceAction.Save(balance);
            }
        }

        /// <summary>
        /// Writes seven vacation entries with GroupId "1" to "7". The second Save argument is 4, 5
        /// or 6, the AbsenceCode values of the Vacation group, and the fourth is 2 for the first
        /// four entries and -1 for the last three.
        /// </summary>
        private void PopulateVacationEntries()
        {
            // Approval statuses across the seven entries cover Pending, Approved, Processed and
            // Rejected, and every entry passes null as the third Save argument.
            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "1",
                FromDate = DateTimeOffset.Now.AddDays(-7),
                ToDate = DateTimeOffset.Now,
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 7.00f,
                Updated = DateTimeOffset.Now
            }, 4, null, 2);

            // TimeValue is a literal, not computed from the date range: here it is 17 against a
            // range of about two days.
            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "2",
                FromDate = DateTimeOffset.Now.AddDays(-15),
                ToDate = DateTimeOffset.Now.AddDays(-13),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 17.00f,
                Updated = DateTimeOffset.Now
            }, 4, null, 2);

            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "3",
                FromDate = DateTimeOffset.Now.AddDays(10),
                ToDate = DateTimeOffset.Now.AddDays(11),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 5, null, 2);

            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "4",
                FromDate = DateTimeOffset.Now.AddDays(14),
                ToDate = DateTimeOffset.Now.AddDays(17),
                ApprovalStatus = ApprovalStatus.Pending,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 3.00f,
                Updated = DateTimeOffset.Now
            }, 6, null, 2);

            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "5",
                FromDate = DateTimeOffset.Now.AddDays(12),
                ToDate = DateTimeOffset.Now.AddDays(13),
                ApprovalStatus = ApprovalStatus.Processed,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 4, null, -1);

            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "6",
                FromDate = DateTimeOffset.Now.AddDays(2),
                ToDate = DateTimeOffset.Now.AddDays(3),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 5, null, -1);

            // This last entry sets no SyncStatus, so the property keeps the default that
            // VacationEntry gives it. It is the only vacation entry counted in hours: 4.5 on a
            // single day four days ahead.
            _vacationEntryAction.Save(new VacationEntry
            {
                GroupId = "7",
                FromDate = DateTimeOffset.Now.AddDays(4),
                ToDate = DateTimeOffset.Now.AddDays(4),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                ResourceType = ResourceType.Hour,
                TimeValue = 4.50f,
                Updated = DateTimeOffset.Now
            }, 6, null, -1);
        }

        /// <summary>
        /// Writes fifteen sick leave entries, saving each one and collecting it in the returned
        /// list in save order. Only the first seven get a GroupId, "8" to "14", which continues
        /// after the vacation entries' "1" to "7".
        /// </summary>
        private List<SickLeaveEntry> PopulateSickLeaveEntries()
        {
            var sickLeaveEntries = new List<SickLeaveEntry>();
            // Updated steps back one minute per entry for the first ten entries, from 0 down to
            // -9. The remaining offsets are -9, -91, -19, -9 and -13, so ordering by Updated does
            // not follow save order.
            var entry = new SickLeaveEntry
            {
                GroupId = "8",
                FromDate = DateTimeOffset.Now.AddDays(-7),
                ToDate = DateTimeOffset.Now,
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 7.00f,
                Updated = DateTimeOffset.Now.AddMinutes(0)
            };
            // The second arguments across this method are 1, 2, 3, 6 and 7, all AbsenceCode values
            // saved earlier, and the third argument is null throughout.
            _sickLeaveEntryAction.Save(entry, 1, null, 1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "9",
                FromDate = DateTimeOffset.Now.AddDays(-15),
                ToDate = DateTimeOffset.Now.AddDays(-13),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 17.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-1)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "10",
                FromDate = DateTimeOffset.Now.AddDays(10),
                ToDate = DateTimeOffset.Now.AddDays(11),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-2)
            };
            _sickLeaveEntryAction.Save(entry, 3, null, -1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "11",
                FromDate = DateTimeOffset.Now.AddDays(14),
                ToDate = DateTimeOffset.Now.AddDays(17),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 3.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-3)
            };
            _sickLeaveEntryAction.Save(entry, 7, null, -1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "12",
                FromDate = DateTimeOffset.Now.AddDays(12),
                ToDate = DateTimeOffset.Now.AddDays(13),
                ApprovalStatus = ApprovalStatus.Processed,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-4)
            };
            _sickLeaveEntryAction.Save(entry, 1, null, -1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "13",
                FromDate = DateTimeOffset.Now.AddDays(2),
                ToDate = DateTimeOffset.Now.AddDays(3),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-5)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 1);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                GroupId = "14",
                FromDate = DateTimeOffset.Now.AddDays(-24),
                ToDate = DateTimeOffset.Now.AddDays(-24),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 4.50f,
                Updated = DateTimeOffset.Now.AddMinutes(-6)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 1);
            sickLeaveEntries.Add(entry);

            // From here on the entries set no GroupId, so the property keeps its SickLeaveEntry
            // default. These eight entries all lie 22 or more days in the past and are counted in
            // hours.
            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-27),
                ToDate = DateTimeOffset.Now.AddDays(-27),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-7)
            };
            _sickLeaveEntryAction.Save(entry, 6, null, 3);
            sickLeaveEntries.Add(entry);

            // FromDate is 22 days ago and ToDate is 24 days ago, so this entry's ToDate lies two
            // days before its FromDate. Code that reads these entries cannot assume FromDate <=
            // ToDate.
            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-22),
                ToDate = DateTimeOffset.Now.AddDays(-24),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-8)
            };
            _sickLeaveEntryAction.Save(entry, 7, null, 2);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-36),
                ToDate = DateTimeOffset.Now.AddDays(-36),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-9)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 2);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-38),
                ToDate = DateTimeOffset.Now.AddDays(-38),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-9)
            };
            // The last five entries pass 101, 101, 102, 103 and 104 as the fourth argument, the
            // same numbers as the CompanyAbsence codes, while the second argument stays 2.
            _sickLeaveEntryAction.Save(entry, 2, null, 101);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-46),
                ToDate = DateTimeOffset.Now.AddDays(-46),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-91)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 101);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-56),
                ToDate = DateTimeOffset.Now.AddDays(-56),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-19)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 102);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-66),
                ToDate = DateTimeOffset.Now.AddDays(-66),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-9)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 103);
            sickLeaveEntries.Add(entry);

            entry = new SickLeaveEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-76),
                ToDate = DateTimeOffset.Now.AddDays(-76),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 5.00f,
                Updated = DateTimeOffset.Now.AddMinutes(-13)
            };
            _sickLeaveEntryAction.Save(entry, 2, null, 104);
            sickLeaveEntries.Add(entry);

            // The returned list holds the fifteen entries in the order they were saved.
            return sickLeaveEntries;
        }

        /// <summary>
        /// Writes six company absence entries with no GroupId. The second Save argument runs 101,
        /// 101, 102, 102, 103, 103, all CompanyAbsence codes, and the fourth is 2, 1 or -1.
        /// </summary>
        private void PopulateCompanyAbsenceEntries()
        {
            // The first four entries are counted in hours and Approved; the fifth is Processed and
            // the sixth Rejected, both counted in days.
            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-7),
                ToDate = DateTimeOffset.Now,
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 7.00f,
                Updated = DateTimeOffset.Now
            }, 101, null, 2);

            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(-15),
                ToDate = DateTimeOffset.Now.AddDays(-13),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 17.00f,
                Updated = DateTimeOffset.Now
            }, 101, null, 1);

            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(10),
                ToDate = DateTimeOffset.Now.AddDays(11),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 102, null, -1);

            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(14),
                ToDate = DateTimeOffset.Now.AddDays(17),
                ApprovalStatus = ApprovalStatus.Approved,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Hour,
                TimeValue = 3.00f,
                Updated = DateTimeOffset.Now
            }, 102, null, -1);

            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(12),
                ToDate = DateTimeOffset.Now.AddDays(13),
                ApprovalStatus = ApprovalStatus.Processed,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 103, null, 1);

            _companyAbsenceEntryAction.Save(new CompanyAbsenceEntry
            {
                FromDate = DateTimeOffset.Now.AddDays(2),
                ToDate = DateTimeOffset.Now.AddDays(3),
                ApprovalStatus = ApprovalStatus.Rejected,
                SyncAction = SyncAction.None,
                SyncStatus = SyncStatus.Success,
                ResourceType = ResourceType.Day,
                TimeValue = 1.00f,
                Updated = DateTimeOffset.Now
            }, 103, null, -1);
        }

        private void PopulateAudits(List<SickLeaveEntry> sickLeaveEntries)
        {
        }

        /// <summary>
        /// Saves 1000 numbered test projects that share the same dates and code lists, then saves
        /// project 2 a second time with different codes. Whether that second Save replaces the
        /// first record or adds another is decided by ProjectAction.
        /// </summary>
        private void PopulateProjects()
        {
            const int count = 1000;
            // The loop starts at 1 and runs while i < count + 1, so i takes 1 to 1000 inclusive.
            // ProjectId, ProjectNumber and the name suffix all match: i = 42 gives ProjectNumber
            // "42" and name "Test Project 42".
            for (var i = 1; i < count + 1; ++i)
            {
                var projectName = $"Test Project {i}";

                // StartDate and EndDate come from DateTime values of unspecified kind, which the
                // DateTimeOffset constructor treats as local time, so the stored offset depends on
                // the machine's time zone.
                _projectAction.Save(new Project
                {
                    ProjectId = i,
                    ProjectNumber = $"{i}",
                    Name = $"{projectName}",
                    StartDate = new DateTimeOffset(new DateTime(2020, 1, 1)),
                    EndDate = new DateTimeOffset(new DateTime(2022, 12, 31)),
                    AbsenceCodes =
                    {
                        new ProjectAbsence
                        {
                            // AbsenceCodes and SalaryCodes are filled by collection initializers,
                            // which call Add on collections that Project must already create. Each
                            // looped project lists absence codes 1, 2 and 101 to 105 as strings.
                            Code = $"1"
                        },
                        new ProjectAbsence
                        {
                            Code = $"2"
                        },
                        new ProjectAbsence
                        {
                            Code = $"101"
                        },
                        new ProjectAbsence
                        {
                            Code = $"102"
                        },
                        new ProjectAbsence
                        {
                            Code = $"103"
                        },
                        new ProjectAbsence
                        {
                            Code = $"104"
                        },
                        new ProjectAbsence
                        {
                            Code = $"105"
                        }
                    },
                    SalaryCodes =
                    {
                        new ProjectSalary
                        {
                            // The salary codes are the strings "1" and "3", the same numbers as
                            // two SalaryType codes saved later by PopulateSalaryTypes.
                            Code = $"1"
                        },
                        new ProjectSalary
                        {
                            Code = $"3"
                        },
                    }
                });
            }

            // Project 2 is saved again after the loop with absence codes 3 to 7 and 101 to 103 and
            // salary codes 2 and 3. If this Save overwrites the one from the loop, project 2 is
            // the only project whose lists differ from the rest.
            _projectAction.Save(new Project
            {
                ProjectId = 2,
                ProjectNumber = $"2",
                Name = "Test Project 2",
                StartDate = new DateTimeOffset(new DateTime(2020, 1, 1)),
                EndDate = new DateTimeOffset(new DateTime(2022, 12, 31)),
                AbsenceCodes =
                {
                    new ProjectAbsence
                    {
                        Code = $"3"
                    },
                    new ProjectAbsence
                    {
                        Code = $"4"
                    },
                    new ProjectAbsence
                    {
                        Code = $"5"
                    },
                    new ProjectAbsence
                    {
                        Code = $"6"
                    },
                    new ProjectAbsence
                    {
                        Code = $"7"
                    },
                    new ProjectAbsence
                    {
                        Code = $"101"
                    },
                    new ProjectAbsence
                    {
                        Code = $"102"
                    },
                    new ProjectAbsence
                    {
                        Code = $"103"
                    }
                },
                SalaryCodes =
                {
                    new ProjectSalary
                    {
                        Code = $"2"
                    },
                    new ProjectSalary
                    {
                        Code = $"3"
                    }
                }
            });
        }
    }
}
