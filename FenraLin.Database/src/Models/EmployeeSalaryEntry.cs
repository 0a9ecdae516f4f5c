/*
 * Stores one salary registration as a Realm object and maps part of it to and from JSON through
 * opt-in JsonProperty attributes. Each stored property follows one pattern: on a managed object,
 * reads and writes go through the Realm accessor by property name; on an unmanaged one, they use a
 * private backing field and raise PropertyChanged themselves. Approval status, sync action and
 * sync status are stored as raw integers and exposed through enum wrappers that fall back to a
 * default for unknown values. The Flag methods and SetSyncStatus move an entry through a local
 * sync cycle. The nested helper creates instances, reads the primary key, and copies backing-field
 * values into the realm once an unmanaged entry has been added.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenraLin.Database.Models.Enums;
using Newtonsoft.Json;
using Realms;
using Realms.Weaving;

namespace FenraLin.Database.Models
{
    /// <summary>
    /// EmployeeSalary
    /// </summary>
    [Preserve(AllMembers = true)]

    [JsonObject(MemberSerialization.OptIn)]
    [Woven(typeof(RealmHelper))]
    public class EmployeeSalaryEntry : RealmObject, IEntry
    {
        /// <summary>
        /// Unique ID
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_Id;

        /// <summary>
        /// Primary key of the stored object. It has no JsonProperty, and the class serializes
        /// opt-in, so it never appears in JSON; the JSON key "id" belongs to GroupId instead. The
        /// managed setter uses SetValueUnique, the Realm setter for primary keys, rather than
        /// SetValue. The parameterless constructor fills it with a new GUID string, and Clone never
        /// overwrites it.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        [WovenProperty]
        public string Id
        {
            get
            {
                // Every getter in this class has this shape: IsManaged decides whether the value
                // is read from the realm, looked up by the property's name, or from the backing
                // field. This lets the same instance be filled before it is added and read
                // afterwards.
                return IsManaged ? (string)GetValue(nameof(Id)) : m_Id;
            }
            set
            {
                if (IsManaged)
                {
                    // Writing a managed object goes straight to the realm, so Realm's usual rule
                    // applies: this must happen inside a write transaction.
                    SetValueUnique(nameof(Id), value);
                }
                else
                {
                    // Only the unmanaged branch raises PropertyChanged here; the managed branch
                    // just writes through the accessor.
                    m_Id = value;
                                        RaisePropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Holds the linked salary type while the entry is unmanaged; CopyToRealm adds this object
        /// to the realm before it sets the link.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private EmployeeSalaryType m_SalaryType;

        [Preserve]
        [WovenProperty]
        public EmployeeSalaryType SalaryType
        {
            get
            {
                // Links come back from the accessor as realm objects, so the value is cast through
                // RealmObjectBase to the model type.
                return IsManaged ? (EmployeeSalaryType)(RealmObjectBase)GetValue(nameof(SalaryType)) : m_SalaryType;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SalaryType), value);
                }
                else
                {
                    m_SalaryType = value;
                                        RaisePropertyChanged("SalaryType");
                }
            }
        }

        /// <summary>
        /// Holds the linked project while unmanaged; like SalaryType, CopyToRealm always assigns
        /// it, even when it is null, because there is no skipDefaults check for links.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private Project m_Project;
        
        [Preserve]
        [WovenProperty]
        public Project Project
        {
            get
            {
                return IsManaged ? (Project)(RealmObjectBase)GetValue(nameof(Project)) : m_Project;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Project), value);
                }
                else
                {
                    m_Project = value;
                                        RaisePropertyChanged("Project");
                }
            }
        }

        /// <summary>
        /// Not part of the JSON contract, like LastName and Initials. The accessors use
        /// m_FirstName, which is declared further down; C# allows fields to be declared anywhere in
        /// the class.
        /// </summary>
        [Preserve]
        [WovenProperty]
        public string FirstName
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(FirstName)) : m_FirstName;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(FirstName), value);
                }
                else
                {
                    m_FirstName = value;
                                        RaisePropertyChanged("FirstName");
                }
            }
        }

        /// <summary>
        /// When skipDefaults is set, CopyToRealm skips each of these two string fields while it is
        /// null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ]  private string m_FirstName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ]  private string m_LastName;

        [Preserve]
        [WovenProperty]
        public string LastName
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(LastName)) : m_LastName;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(LastName), value);
                }
                else
                {
                    m_LastName = value;
                                        RaisePropertyChanged("LastName");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ]  private string m_Initials;

        /// <summary>
        /// Initials are stored only; they have no JsonProperty, so they are neither written to nor
        /// read from JSON.
        /// </summary>
        [Preserve]
        [WovenProperty]
        public string Initials
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(Initials)) : m_Initials;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Initials), value);
                }
                else
                {
                    m_Initials = value;
                                        RaisePropertyChanged("Initials");
                }
            }
        }

        /// <summary>
        /// The JSON key "id" maps here, not to the primary key. A deserialized entry therefore gets
        /// its GroupId from the payload and its Id from the constructor. The (id, groupId)
        /// constructor sets this value only when the argument is not empty.
        /// </summary>
        [JsonProperty("id")]

        [Preserve]
        [WovenProperty]
        public string GroupId
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(GroupId)) : m_GroupId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(GroupId), value);
                }
                else
                {
                    m_GroupId = value;
                                        RaisePropertyChanged("GroupId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ]  private string m_GroupId;

        /// <summary>
        /// Exposed without a setter and serialized as "salaryRegistrationElements". Callers change
        /// its contents in place, as Clone does with Clear and Add.
        /// </summary>
        [JsonProperty("salaryRegistrationElements")]

        [Preserve]
        [WovenProperty]
        public IList<SalaryRegistrationElement> Elements
        {
            get
            {
                // The list is fetched once and cached in m_Elements. CopyToRealm nulls this cache
                // so that the next read fetches the realm-backed list instead of the one built
                // before the entry was added.
                if (m_Elements == null)
                {
                    m_Elements = GetListValue<SalaryRegistrationElement>( nameof(Elements));
                }
                return m_Elements;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private IList<SalaryRegistrationElement> m_Elements;

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_ChangeReasonCode;

        /// <summary>
        /// String code stored as given; when skipDefaults is set, CopyToRealm skips it while it is
        /// null.
        /// </summary>
        [JsonProperty("changeReasonCode")]

        [Preserve]
        [WovenProperty]
        public string ChangeReasonCode
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(ChangeReasonCode)) : m_ChangeReasonCode;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ChangeReasonCode), value);
                }
                else
                {
                    m_ChangeReasonCode = value;
                                        RaisePropertyChanged("ChangeReasonCode");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_SettlementTypeNo;

        /// <summary>
        /// Nullable value types such as this int? are written by CopyToRealm whatever skipDefaults
        /// says, so a null here is stored as null rather than skipped.
        /// </summary>
        [JsonProperty("settlementTypeNo")]

        [Preserve]
        [WovenProperty]
        public int? SettlementTypeNo
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(SettlementTypeNo)) : m_SettlementTypeNo;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SettlementTypeNo), value);
                }
                else
                {
                    m_SettlementTypeNo = value;
                                        RaisePropertyChanged("SettlementTypeNo");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_SettlementMethod;

        /// <summary>
        /// String under the JSON key "settlementMethod"; CopyToRealm skips it while it is null if
        /// skipDefaults is set.
        /// </summary>
        [JsonProperty("settlementMethod")]

        [Preserve]
        [WovenProperty]
        public string SettlementMethod
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(SettlementMethod)) : m_SettlementMethod;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SettlementMethod), value);
                }
                else
                {
                    m_SettlementMethod = value;
                                        RaisePropertyChanged("SettlementMethod");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_SenderCustomerNo;

        /// <summary>
        /// Kept as a string, not a number, so any leading zeros in the payload survive; it is
        /// skipped while null under skipDefaults.
        /// </summary>
        [JsonProperty("senderCustomerNo")]

        [Preserve]
        [WovenProperty]
        public string SenderCustomerNo
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(SenderCustomerNo)) : m_SenderCustomerNo;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SenderCustomerNo), value);
                }
                else
                {
                    m_SenderCustomerNo = value;
                                        RaisePropertyChanged("SenderCustomerNo");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_RejectionComment;

        /// <summary>
        /// Free text under the JSON key "rejectionComment"; Clone copies it along with the approval
        /// status.
        /// </summary>
        [JsonProperty("rejectionComment")]

        [Preserve]
        [WovenProperty]
        public string RejectionComment
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(RejectionComment)) : m_RejectionComment;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(RejectionComment), value);
                }
                else
                {
                    m_RejectionComment = value;
                                        RaisePropertyChanged("RejectionComment");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_ProcessedDate;

        /// <summary>
        /// DateTimeOffset? is a value type, so CopyToRealm always writes it, null included; the
        /// same holds for UpdatedDate, EndDate, StartDate, LastUpdated and AuditTrail.
        /// </summary>
        [JsonProperty("processedDate")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? ProcessedDate
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(ProcessedDate)) : m_ProcessedDate;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ProcessedDate), value);
                }
                else
                {
                    m_ProcessedDate = value;
                                        RaisePropertyChanged("ProcessedDate");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_ProcessedSalaryId;

        /// <summary>
        /// Nullable int under the JSON key "processedSalaryId"; CopyToRealm always writes it, with
        /// no skipDefaults check.
        /// </summary>
        [JsonProperty("processedSalaryId")]

        [Preserve]
        [WovenProperty]
        public int? ProcessedSalaryId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(ProcessedSalaryId)) : m_ProcessedSalaryId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ProcessedSalaryId), value);
                }
                else
                {
                    m_ProcessedSalaryId = value;
                                        RaisePropertyChanged("ProcessedSalaryId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_EmployerId;

        /// <summary>
        /// Nullable int under the JSON key "employerId"; CopyToRealm always writes it, null or not.
        /// </summary>
        [JsonProperty("employerId")]

        [Preserve]
        [WovenProperty]
        public int? EmployerId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(EmployerId)) : m_EmployerId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(EmployerId), value);
                }
                else
                {
                    m_EmployerId = value;
                                        RaisePropertyChanged("EmployerId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_Frequency;

        /// <summary>
        /// Frequency is stored as an int? number with no enum wrapper, unlike the approval and sync
        /// fields, so any integer is kept as given.
        /// </summary>
        [JsonProperty("frequency")]

        [Preserve]
        [WovenProperty]
        public int? Frequency
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(Frequency)) : m_Frequency;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Frequency), value);
                }
                else
                {
                    m_Frequency = value;
                                        RaisePropertyChanged("Frequency");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_UpdatedDate;

        /// <summary>
        /// Timestamp under the JSON key "updatedDate"; Clone and CopyToRealm carry it over without
        /// a null check.
        /// </summary>
        [JsonProperty("updatedDate")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? UpdatedDate
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(UpdatedDate)) : m_UpdatedDate;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(UpdatedDate), value);
                }
                else
                {
                    m_UpdatedDate = value;
                                        RaisePropertyChanged("UpdatedDate");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_Enter;

        /// <summary>
        /// String under the JSON key "enter"; when skipDefaults is set, CopyToRealm skips it while
        /// it is null.
        /// </summary>
        [JsonProperty("enter")]

        [Preserve]
        [WovenProperty]
        public string Enter
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(Enter)) : m_Enter;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Enter), value);
                }
                else
                {
                    m_Enter = value;
                                        RaisePropertyChanged("Enter");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_Comment;

        /// <summary>
        /// Free text under the JSON key "comment"; it is a different field from RejectionComment.
        /// </summary>
        [JsonProperty("comment")]

        [Preserve]
        [WovenProperty]
        public string Comment
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(Comment)) : m_Comment;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Comment), value);
                }
                else
                {
                    m_Comment = value;
                                        RaisePropertyChanged("Comment");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_AccountNumber;

        /// <summary>
        /// Kept as a string; CopyToRealm skips it while null under skipDefaults.
        /// </summary>
        [JsonProperty("accountNumber")]

        [Preserve]
        [WovenProperty]
        public string AccountNumber
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(AccountNumber)) : m_AccountNumber;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(AccountNumber), value);
                }
                else
                {
                    m_AccountNumber = value;
                                        RaisePropertyChanged("AccountNumber");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_SalaryId;

        /// <summary>
        /// Nullable int under the JSON key "salaryId"; it is a separate field from
        /// ProcessedSalaryId, and both are copied by Clone.
        /// </summary>
        [JsonProperty("salaryId")]

        [Preserve]
        [WovenProperty]
        public int? SalaryId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(SalaryId)) : m_SalaryId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SalaryId), value);
                }
                else
                {
                    m_SalaryId = value;
                                        RaisePropertyChanged("SalaryId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private long? m_EmployeeId;

        /// <summary>
        /// The only long? field in the entry; like the int? fields, CopyToRealm always writes it.
        /// </summary>
        [JsonProperty("employeeId")]

        [Preserve]
        [WovenProperty]
        public long? EmployeeId
        {
            get
            {
                return IsManaged ? (long?)GetValue(nameof(EmployeeId)) : m_EmployeeId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(EmployeeId), value);
                }
                else
                {
                    m_EmployeeId = value;
                                        RaisePropertyChanged("EmployeeId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_RecipientsDepartment;

        /// <summary>
        /// String under the JSON key "recipientsDepartment"; it is skipped while null under
        /// skipDefaults.
        /// </summary>
        [JsonProperty("recipientsDepartment")]

        [Preserve]
        [WovenProperty]
        public string RecipientsDepartment
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(RecipientsDepartment)) : m_RecipientsDepartment;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(RecipientsDepartment), value);
                }
                else
                {
                    m_RecipientsDepartment = value;
                                        RaisePropertyChanged("RecipientsDepartment");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_RecipientsAggreementNo;

        /// <summary>
        /// The JSON key is spelled exactly as the property name, "recipientsAggreementNo", so it
        /// must stay in step with the payload.
        /// </summary>
        [JsonProperty("recipientsAggreementNo")]

        [Preserve]
        [WovenProperty]
        public string RecipientsAggreementNo
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(RecipientsAggreementNo)) : m_RecipientsAggreementNo;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(RecipientsAggreementNo), value);
                }
                else
                {
                    m_RecipientsAggreementNo = value;
                                        RaisePropertyChanged("RecipientsAggreementNo");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_Name;

        /// <summary>
        /// This Name is separate from FirstName and LastName; only this one is exchanged through
        /// JSON, under the key "name".
        /// </summary>
        [JsonProperty("name")]

        [Preserve]
        [WovenProperty]
        public string Name
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(Name)) : m_Name;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(Name), value);
                }
                else
                {
                    m_Name = value;
                                        RaisePropertyChanged("Name");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_UpdatedBy;

        /// <summary>
        /// String under the JSON key "updatedBy"; CopyToRealm skips it while it is null if
        /// skipDefaults is set.
        /// </summary>
        [JsonProperty("updatedBy")]

        [Preserve]
        [WovenProperty]
        public string UpdatedBy
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(UpdatedBy)) : m_UpdatedBy;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(UpdatedBy), value);
                }
                else
                {
                    m_UpdatedBy = value;
                                        RaisePropertyChanged("UpdatedBy");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_AggreementCode;

        /// <summary>
        /// The JSON key "aggreementCode" keeps the same spelling as RecipientsAggreementNo.
        /// </summary>
        [JsonProperty("aggreementCode")]

        [Preserve]
        [WovenProperty]
        public string AggreementCode
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(AggreementCode)) : m_AggreementCode;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(AggreementCode), value);
                }
                else
                {
                    m_AggreementCode = value;
                                        RaisePropertyChanged("AggreementCode");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_RegistrationNumber;

        /// <summary>
        /// Nullable int; CopyToRealm always writes it, null included.
        /// </summary>
        [JsonProperty("registrationNumber")]

        [Preserve]
        [WovenProperty]
        public int? RegistrationNumber
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(RegistrationNumber)) : m_RegistrationNumber;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(RegistrationNumber), value);
                }
                else
                {
                    m_RegistrationNumber = value;
                                        RaisePropertyChanged("RegistrationNumber");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_ServiceAgencyId;

        /// <summary>
        /// Nullable int under the JSON key "serviceAgencyId"; CopyToRealm applies no skipDefaults
        /// check to it.
        /// </summary>
        [JsonProperty("serviceAgencyId")]

        [Preserve]
        [WovenProperty]
        public int? ServiceAgencyId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(ServiceAgencyId)) : m_ServiceAgencyId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ServiceAgencyId), value);
                }
                else
                {
                    m_ServiceAgencyId = value;
                                        RaisePropertyChanged("ServiceAgencyId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_EndDate;

        /// <summary>
        /// The code never compares EndDate with StartDate; both are stored and copied as given.
        /// </summary>
        [JsonProperty("endDate")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? EndDate
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(EndDate)) : m_EndDate;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(EndDate), value);
                }
                else
                {
                    m_EndDate = value;
                                        RaisePropertyChanged("EndDate");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_StartDate;

        [JsonProperty("startDate")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? StartDate
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(StartDate)) : m_StartDate;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(StartDate), value);
                }
                else
                {
                    m_StartDate = value;
                                        RaisePropertyChanged("StartDate");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_LastUpdated;

        /// <summary>
        /// Serialized as "lastUpdated"; it is a separate field from UpdatedDate, and Clone copies
        /// both.
        /// </summary>
        [JsonProperty("lastUpdated")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? LastUpdated
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(LastUpdated)) : m_LastUpdated;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(LastUpdated), value);
                }
                else
                {
                    m_LastUpdated = value;
                                        RaisePropertyChanged("LastUpdated");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private DateTimeOffset? m_AuditTrail;

        /// <summary>
        /// Despite its name, this holds a single nullable timestamp, not a collection of records.
        /// </summary>
        [JsonProperty("auditTrail")]

        [Preserve]
        [WovenProperty]
        public DateTimeOffset? AuditTrail
        {
            get
            {
                return IsManaged ? (DateTimeOffset?)GetValue(nameof(AuditTrail)) : m_AuditTrail;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(AuditTrail), value);
                }
                else
                {
                    m_AuditTrail = value;
                                        RaisePropertyChanged("AuditTrail");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_FileInfoId;

        /// <summary>
        /// Nullable int under the JSON key "fileInfoId"; CopyToRealm always writes it.
        /// </summary>
        [JsonProperty("fileInfoId")]

        [Preserve]
        [WovenProperty]
        public int? FileInfoId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(FileInfoId)) : m_FileInfoId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(FileInfoId), value);
                }
                else
                {
                    m_FileInfoId = value;
                                        RaisePropertyChanged("FileInfoId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_SalaryRegistrationTypeNumber;

        /// <summary>
        /// Kept as a string even though its name ends in "Number"; it is skipped while null under
        /// skipDefaults.
        /// </summary>
        [JsonProperty("salaryRegistrationTypeNumber")]

        [Preserve]
        [WovenProperty]
        public string SalaryRegistrationTypeNumber
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(SalaryRegistrationTypeNumber)) : m_SalaryRegistrationTypeNumber;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SalaryRegistrationTypeNumber), value);
                }
                else
                {
                    m_SalaryRegistrationTypeNumber = value;
                                        RaisePropertyChanged("SalaryRegistrationTypeNumber");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_SalaryItemDescription;

        /// <summary>
        /// String under the JSON key "salaryItemDescription"; CopyToRealm skips it while null if
        /// skipDefaults is set.
        /// </summary>
        [JsonProperty("salaryItemDescription")]

        [Preserve]
        [WovenProperty]
        public string SalaryItemDescription
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(SalaryItemDescription)) : m_SalaryItemDescription;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SalaryItemDescription), value);
                }
                else
                {
                    m_SalaryItemDescription = value;
                                        RaisePropertyChanged("SalaryItemDescription");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_ProjectId;

        /// <summary>
        /// A plain nullable id stored next to the Project link; no code here keeps the two in step,
        /// and Clone copies each one separately.
        /// </summary>
        [JsonProperty("projectId")]

        [Preserve]
        [WovenProperty]
        public int? ProjectId
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(ProjectId)) : m_ProjectId;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ProjectId), value);
                }
                else
                {
                    m_ProjectId = value;
                                        RaisePropertyChanged("ProjectId");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int? m_ApprovalStatus;

        /// <summary>
        /// Raw approval value, stored as a nullable int under the realm name "ApprovalStatus". The
        /// accessor key nameof(ApprovalStatus) evaluates to that same text, while the unmanaged
        /// branch raises PropertyChanged as "_ApprovalStatus". Because it is private, other code
        /// goes through the ApprovalStatus enum property.
        /// </summary>
        [MapTo("ApprovalStatus")]

        [Preserve]
        [WovenProperty]
        private int? _ApprovalStatus
        {
            get
            {
                return IsManaged ? (int?)GetValue(nameof(ApprovalStatus)) : m_ApprovalStatus;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(ApprovalStatus), value);
                }
                else
                {
                    m_ApprovalStatus = value;
                                        RaisePropertyChanged("_ApprovalStatus");
                }
            }
        }

        /// <summary>
        /// JSON writes "approvalStatus" from this computed value: the enum converted by
        /// ApprovalStatusConverter.ToMLE, not the stored integer. It has no setter and no backing
        /// field, so the key is produced on serialization but never assigned on deserialization.
        /// </summary>
        [JsonProperty("approvalStatus")]
        [MapTo("ApproveStatusMle")]

        private int? _MleApprovalStatus => (int?)ApprovalStatusConverter.ToMLE(ApprovalStatus);
            
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int m_SyncAction;

        /// <summary>
        /// Raw integer for the sync action, public but meant to be read through the SyncAction enum
        /// property. Its accessor key nameof(SyncAction) is "SyncAction", the same as its MapTo
        /// name.
        /// </summary>
        [MapTo("SyncAction")]

        [Preserve]
        [WovenProperty]
        public int _SyncAction
        {
            get
            {
                return IsManaged ? (int)GetValue(nameof(SyncAction)) : m_SyncAction;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SyncAction), value);
                }
                else
                {
                    m_SyncAction = value;
                                        RaisePropertyChanged("_SyncAction");
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private int m_SyncStatus;

        /// <summary>
        /// Raw integer for the sync status, read through the SyncStatus enum property; its accessor
        /// key "SyncStatus" matches its MapTo name.
        /// </summary>
        [MapTo("SyncStatus")]

        [Preserve]
        [WovenProperty]
        public int _SyncStatus
        {
            get
            {
                return IsManaged ? (int)GetValue(nameof(SyncStatus)) : m_SyncStatus;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SyncStatus), value);
                }
                else
                {
                    m_SyncStatus = value;
                                        RaisePropertyChanged("_SyncStatus");
                }
            }
        }

        /// <inheritdoc />
        [Preserve]
        public EmployeeSalaryEntry()
        {
            // A new instance is unmanaged, so both writes land in backing fields: Id becomes a
            // fresh GUID string and approval starts as Pending. The other two constructors, and
            // the helper's CreateInstance, all start from these values.
            Id = Guid.NewGuid().ToString();
            ApprovalStatus = ApprovalStatus.Pending;
        }
        
        /// <inheritdoc />
        public EmployeeSalaryEntry(EmployeeSalaryEntry from) : this()
        {
            // this() has already run, so a null source yields a Pending entry with a new GUID.
            // Clone copies everything except Id, so a copy made this way always has a different Id
            // from its source.
            if (from != null)
            {
                Clone(from);
            }
        }
        
        /// <inheritdoc />
        public EmployeeSalaryEntry(string id, string groupId) : this()
        {
            // A null or empty argument keeps the default. Example: ("", "g1") gives a new GUID as
            // Id and "g1" as GroupId; ("a", null) gives Id "a" and leaves GroupId null.
            if (!string.IsNullOrEmpty(id))
                Id = id;
            if (!string.IsNullOrEmpty(groupId))
                GroupId = groupId;
        }
        
        /// <summary>
        /// Change the ApprovalStatus
        /// </summary>
        /// <param name="status">New ApprovalStatus value</param>
        
        public void ChangeApprovalStatus(ApprovalStatus status)
        {
            // Same effect as assigning the ApprovalStatus property; it stores the enum's integer
            // value.
            ApprovalStatus = status;
        }
        
        /// <summary>
        /// ApprovalStatus
        /// </summary>
        public global::FenraLin.Database.Models.Enums.ApprovalStatus ApprovalStatus
        {
            get
            {
                // Enum.IsDefined receives the boxed integer. Null, or a value that is not a
                // member, returns Undefined. Example: a stored 42 that is not a member reads as
                // Undefined, and Clone then copies Undefined's integer, not 42.
                if (_ApprovalStatus.HasValue && Enum.IsDefined(typeof(global::FenraLin.Database.Models.Enums.ApprovalStatus), _ApprovalStatus))
                    return (global::FenraLin.Database.Models.Enums.ApprovalStatus)_ApprovalStatus.Value;
                return global::FenraLin.Database.Models.Enums.ApprovalStatus.Undefined;
            }
            // The setter writes the enum's integer for every value, Undefined included; it never
            // writes null.
            set => _ApprovalStatus = (int)value;
        }
        
        /// <summary>
        /// SyncAction
        /// </summary>
        public SyncAction SyncAction
        {
            get
            {
                // _SyncAction is a non-nullable int, so only membership is checked. The default 0
                // of a new entry, or any integer outside the enum, reads as SyncAction.None.
                if (Enum.IsDefined(typeof(SyncAction), _SyncAction))
                    return (SyncAction)_SyncAction;
                return SyncAction.None;
            }
            set => _SyncAction = (int)value;
        }
        
        /// <summary>
        /// Sync status
        /// </summary>
        public SyncStatus SyncStatus
        {
            get
            {
                // Same rule as SyncAction: an integer that is not a member of the enum reads as
                // SyncStatus.None.
                if (Enum.IsDefined(typeof(SyncStatus), _SyncStatus))
                    return (SyncStatus)_SyncStatus;
                return SyncStatus.None;
            }
            set => _SyncStatus = (int)value;
        }
        
        /// <summary>
        /// Backing field for the last sync error text. It has no JsonProperty, so it stays local
        /// and is never serialized.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never) ] private string m_SyncFailureMessage;

        /// <summary>
        /// Sync failure message
        /// </summary>
        [Preserve]
        [WovenProperty]
        public string SyncFailureMessage
        {
            get
            {
                return IsManaged ? (string)GetValue(nameof(SyncFailureMessage)) : m_SyncFailureMessage;
            }
            set
            {
                if (IsManaged)
                {
                    SetValue(nameof(SyncFailureMessage), value);
                }
                else
                {
                    m_SyncFailureMessage = value;
                                        RaisePropertyChanged("SyncFailureMessage");
                }
            }
        }

        /// <summary>
        /// Clones another object's values into this one.
        /// </summary>
        /// <param name="data">the object to rip off the values from</param>
        /// <returns>this</returns>
        public EmployeeSalaryEntry Clone(EmployeeSalaryEntry data)
        {
            // Copies by plain assignment through the public properties, so on a managed target
            // each line writes to the realm and needs a write transaction. data must not be null;
            // the copy constructor checks this before it calls Clone.
            FirstName = data.FirstName;
            LastName = data.LastName;
            Initials = data.Initials;
            Name = data.Name;
            SalaryItemDescription = data.SalaryItemDescription;
            GroupId = data.GroupId;
            StartDate = data.StartDate;
            EndDate = data.EndDate;
            ProcessedDate = data.ProcessedDate;
            LastUpdated = data.LastUpdated;
            UpdatedDate = data.UpdatedDate;
            AuditTrail = data.AuditTrail;
            Comment = data.Comment;
            Enter = data.Enter;
            Frequency = data.Frequency;
            AccountNumber = data.AccountNumber;
            AggreementCode = data.AggreementCode;
            EmployeeId = data.EmployeeId;
            EmployerId = data.EmployerId;
            ProjectId = data.ProjectId;
            RecipientsDepartment = data.RecipientsDepartment;
            RegistrationNumber = data.RegistrationNumber;
            RejectionComment = data.RejectionComment;
            SettlementMethod = data.SettlementMethod;
            ChangeReasonCode = data.ChangeReasonCode;
            UpdatedBy = data.UpdatedBy;
            SalaryId = data.SalaryId;
            // Copied through the enum wrapper, so a stored value outside the enum arrives as
            // Undefined's integer rather than the raw number.
            ApprovalStatus = data.ApprovalStatus;
            FileInfoId = data.FileInfoId;
            ProcessedSalaryId = data.ProcessedSalaryId;
            RecipientsAggreementNo = data.RecipientsAggreementNo;
            SenderCustomerNo = data.SenderCustomerNo;
            SettlementTypeNo = data.SettlementTypeNo;
            ServiceAgencyId = data.ServiceAgencyId;
            SalaryRegistrationTypeNumber = data.SalaryRegistrationTypeNumber;
            // Sync state is copied as well, so the target carries over the source's pending action
            // and its last failure message.
            SyncAction = data.SyncAction;
            SyncStatus = data.SyncStatus;
            SyncFailureMessage = data.SyncFailureMessage;

            // Links are assigned to the same related objects; the salary type and project are not
            // duplicated.
            SalaryType = data.SalaryType;
            Project = data.Project;

            // The target's elements are replaced: the list is cleared, then refilled with the
            // source's element instances in the source's order.
            Elements.Clear();
            foreach (SalaryRegistrationElement e in data.Elements)
            {
                Elements.Add(e);
            }
            return this;
        }

        /// <summary>
        /// Set the entry for an deletion sync operation
        /// </summary>
        public void FlagForDelete()
        {
            // Each Flag method first clears the previous result, setting the status to None and
            // the message to empty, then records the pending action, so an earlier failure does
            // not stay attached to the new request.
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            SyncAction = SyncAction.Delete;
        }

        /// <summary>
        /// Set the entry for an update sync operation
        /// </summary>
        public void FlagForUpdate()
        {
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            // Marks the entry as pending an update, with the same reset of status and message as
            // FlagForDelete.
            SyncAction = SyncAction.Update;
        }

        /// <summary>
        /// Set the entry for a create sync operation
        /// </summary>
        public void FlagForCreate()
        {
            SyncStatus = SyncStatus.None;
            SyncFailureMessage = "";
            // Marks the entry as pending a create, with the same reset of status and message.
            SyncAction = SyncAction.Create;
        }

        /// <summary>
        /// Set the status post sync
        /// </summary>
        /// <param name="syncStatus">the status result of the sync operation</param>
        /// <param name="errMsg">the error message if the operation failed</param>
        public void SetSyncStatus(SyncStatus syncStatus, string errMsg)
        {
            // Clears the pending action so the entry is no longer flagged, then records the
            // outcome. errMsg is stored as given; the Flag methods are what reset it to an empty
            // string.
            SyncAction = SyncAction.None;
            SyncStatus = syncStatus;
            SyncFailureMessage = errMsg;
        }

        /// <summary>
        /// Realm finds this helper through the Woven attribute on the class. It builds new
        /// instances, copies values in when an unmanaged entry is added, and reports the primary
        /// key.
        /// </summary>
        private class RealmHelper : IRealmObjectHelper
        {
            [Preserve]
            public RealmHelper()
            {
            }

            /// <summary>
            /// Instances built here go through the parameterless constructor, so they start with a
            /// GUID Id and Pending approval.
            /// </summary>
            public RealmObjectBase CreateInstance() => new EmployeeSalaryEntry();

            [Preserve]
            public void CopyToRealm(RealmObjectBase instance, bool update, bool skipDefaults)
            {
                // By this point the entry is managed: its Realm property is used, and every setter
                // takes the IsManaged branch. Each assignment therefore reads a backing field
                // filled before the add and writes it into the realm. Id is not assigned here;
                // TryGetPrimaryKeyValue reports it.
                EmployeeSalaryEntry entry = (EmployeeSalaryEntry)instance;
                // The related object is added first, with the same update flag, so that the link
                // assigned on the next line points at an object inside this realm.
                if (entry.m_SalaryType != null)
                {
                    entry.Realm.Add(entry.m_SalaryType, update);
                }
                entry.SalaryType = entry.m_SalaryType;
                if (entry.m_Project != null)
                {
                    entry.Realm.Add(entry.m_Project, update);
                }
                entry.Project = entry.m_Project;
                // The skipDefaults rule by type: string fields are skipped while null,
                // non-nullable ints are skipped while 0, and int?, long? and DateTimeOffset?
                // fields are always written.
                if (!skipDefaults || entry.m_FirstName != null)
                    entry.FirstName = entry.m_FirstName;
                if (!skipDefaults || entry.m_LastName != null)
                    entry.LastName = entry.m_LastName;
                if (!skipDefaults || entry.m_Initials != null)
                    entry.Initials = entry.m_Initials;
                if (!skipDefaults || entry.m_GroupId != null)
                    entry.GroupId = entry.m_GroupId;
                if (!skipDefaults || entry.m_ChangeReasonCode != null)
                    entry.ChangeReasonCode = entry.m_ChangeReasonCode;
                // SettlementTypeNo is int?, so it has no check and a null is written as null.
                entry.SettlementTypeNo = entry.m_SettlementTypeNo;
                if (!skipDefaults || entry.m_SettlementMethod != null)
                    entry.SettlementMethod = entry.m_SettlementMethod;
                if (!skipDefaults || entry.m_SenderCustomerNo != null)
                    entry.SenderCustomerNo = entry.m_SenderCustomerNo;
                if (!skipDefaults || entry.m_RejectionComment != null)
                    entry.RejectionComment = entry.m_RejectionComment;
                entry.ProcessedDate = entry.m_ProcessedDate;
                entry.ProcessedSalaryId = entry.m_ProcessedSalaryId;
                entry.EmployerId = entry.m_EmployerId;
                entry.Frequency = entry.m_Frequency;
                entry.UpdatedDate = entry.m_UpdatedDate;
                if (!skipDefaults || entry.m_Enter != null)
                    entry.Enter = entry.m_Enter;
                if (!skipDefaults || entry.m_Comment != null)
                    entry.Comment = entry.m_Comment;
                if (!skipDefaults || entry.m_AccountNumber != null)
                    entry.AccountNumber = entry.m_AccountNumber;
                entry.SalaryId = entry.m_SalaryId;
                entry.EmployeeId = entry.m_EmployeeId;
                if (!skipDefaults || entry.m_RecipientsDepartment != null)
                    entry.RecipientsDepartment = entry.m_RecipientsDepartment;
                if (!skipDefaults || entry.m_RecipientsAggreementNo != null)
                    entry.RecipientsAggreementNo = entry.m_RecipientsAggreementNo;
                if (!skipDefaults || entry.m_Name != null)
                    entry.Name = entry.m_Name;
                if (!skipDefaults || entry.m_UpdatedBy != null)
                    entry.UpdatedBy = entry.m_UpdatedBy;
                if (!skipDefaults || entry.m_AggreementCode != null)
                    entry.AggreementCode = entry.m_AggreementCode;
                entry.RegistrationNumber = entry.m_RegistrationNumber;
                entry.ServiceAgencyId = entry.m_ServiceAgencyId;
                entry.EndDate = entry.m_EndDate;
                entry.StartDate = entry.m_StartDate;
                entry.LastUpdated = entry.m_LastUpdated;
                entry.AuditTrail = entry.m_AuditTrail;
                entry.FileInfoId = entry.m_FileInfoId;
                if (!skipDefaults || entry.m_SalaryRegistrationTypeNumber != null)
                    entry.SalaryRegistrationTypeNumber = entry.m_SalaryRegistrationTypeNumber;
                if (!skipDefaults || entry.m_SalaryItemDescription != null)
                    entry.SalaryItemDescription = entry.m_SalaryItemDescription;
                entry.ProjectId = entry.m_ProjectId;
                // The raw nullable approval value is always written, so a null stored in the
                // backing field reaches the realm unchanged.
                entry._ApprovalStatus = entry.m_ApprovalStatus;
                // Example: with skipDefaults true and m_SyncAction 0, the value is not written;
                // with skipDefaults false it is written as 0.
                if (!skipDefaults || entry.m_SyncAction != 0)
                    entry._SyncAction = entry.m_SyncAction;
                if (!skipDefaults || entry.m_SyncStatus != 0)
                    entry._SyncStatus = entry.m_SyncStatus;
                if (!skipDefaults || entry.m_SyncFailureMessage != null)
                    entry.SyncFailureMessage = entry.m_SyncFailureMessage;

                // The list built while unmanaged is kept aside, and the cache is cleared so that
                // entry.Elements fetches the realm's list. PopulateCollection then fills that list
                // from the kept items, using the same update and skipDefaults flags.
                IList<SalaryRegistrationElement> elements = entry.m_Elements;
                entry.m_Elements = null;
                Realms.CollectionExtensions.PopulateCollection(elements, entry.Elements, update, skipDefaults);
            }

            [Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                // Always reports success, reading Id through its property, which returns either
                // the realm value or the backing field depending on IsManaged.
                EmployeeSalaryEntry entry = (EmployeeSalaryEntry)instance;
                value = entry.Id;
                return true;
            }
        }
    }
}
