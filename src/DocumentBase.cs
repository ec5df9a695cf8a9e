using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

/// <summary>
/// A loaded XBRL instance with the contexts of the reporting period and the table of validation
/// results.
/// </summary>
internal abstract class DocumentBase
{
    private const string InstanceNamespace = "http://www.xbrl.org/2003/instance";
    private const string SchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

    public enum aj
    {
        AllDetailsOfTuple,
        CompareTotalOfElements,
        ContentOfReport,
        Country_MandatoryElement,
        DateBelow18Year,
        DateDifference_NotBeGreaterThan18Months,
        DifferentCIN_FromElement,
        DifferentFrom_TargetElement,
        ElementMandatory_IfCorrespondingElementNotZero,
        ElementUnique_InTuples,
        GreaterthanZeroCurrentPeriod_OneTupleShouldbePresent,
        IndianCurrencyCode,
        Mandatory,
        MandatoryAtLeastOneElement,
        MandatoryDependency,
        MandatoryElement_If_YesNo_InTarget,
        NatureOfReport,
        NoContextFound,
        NonNegativeAndLessThanElement,
        NotInConsolidatedDocument,
        NotInPreviousYear,
        NumericValue,
        Only_Commercial,
        Percent,
        Product,
        Summation,
        Total_100_Percent,
        TypeOfCashFlowStatement,
        TypeOfInstanceDocument,
        ValidDate,
        ValidPANNumber,
        ValidateAgainset_MaxDate,
        ValidityOfDateAgainst_NonSameTupleElement,
        ValidityOfDateAgainst_SameTupleElement,
        Validity_Against_SystemDate
    }

    protected internal XmlDocument ard = new XmlDocument();
    protected internal XmlNamespaceManager are;
    protected ColumnKinds aqq;
    protected DataTable aqr = new DataTable();
    protected Dictionary<string, ReportContextBuilder> aqs = new Dictionary<string, ReportContextBuilder>();
    protected DateTime aqv;
    protected DateTime aqw;
    protected DateTime aqy;
    protected ReportContextBuilder aqz;
    protected ReportContextBuilder ara;
    protected ReportContextBuilder arb;
    protected ReportContextBuilder arc;

    protected DocumentBase(string instancePath, string entryPath, DateTime from, DateTime to, ConfigurationOptions option)
    {
        ard.Load(instancePath);
        aqv = from.Date;
        aqw = to.Date;
        aqy = aqv.AddDays(-1);
        // Column names follow the fields that the review panel binds and reads.
        aqr.Columns.Add("Row_Num", typeof(int));
        aqr.Columns.Add("ElementName");
        aqr.Columns.Add("Value");
        aqr.Columns.Add("Attribute");
        aqr.Columns.Add("Occurrence");
        aqr.Columns.Add("ErrorCode", typeof(int));
        aqr.Columns.Add("Rule");
        aqr.Columns.Add("Period");
        aqr.Columns.Add("Details");
        ReadContexts();
    }

    protected XmlDocument Instance
    {
        get { return ard; }
    }

    protected XmlNamespaceManager lookupNamespaces
    {
        get { return are; }
        set { are = value; }
    }

    protected ColumnKinds LocalNames
    {
        get { return aqq; }
        set { aqq = value; }
    }

    /// <summary>
    /// The base processing: the contexts of the period that the rules rely on must be there.
    /// </summary>
    public virtual DataTable BuildValidationTable()
    {
        if (aqz == null)
        {
            arq("xbrli:context", "No duration context from " + aqv.ToString("yyyy-MM-dd") + " to " + aqw.ToString("yyyy-MM-dd") + " was found.", 0, string.Empty, string.Empty, aj.NoContextFound, string.Empty, new string[0]);
        }
        if (arb == null)
        {
            arq("xbrli:context", "No instant context at " + aqw.ToString("yyyy-MM-dd") + " was found.", 0, string.Empty, string.Empty, aj.NoContextFound, string.Empty, new string[0]);
        }
        return aqr;
    }

    protected DataTable arq(string element, string message, int code, string occurrence, string attribute, aj kind, string context, string[] extra)
    {
        aqr.Rows.Add(aqr.Rows.Count + 1, element, message, attribute, occurrence, code, kind.ToString(), context, string.Join(", ", extra));
        return aqr;
    }

    protected string arr(XmlNode node, string attribute)
    {
        XmlAttribute found = node.Attributes == null ? null : node.Attributes[attribute];
        return found == null ? string.Empty : found.Value;
    }

    /// <summary>
    /// The element must be reported in the expected context (1: the current instant, otherwise
    /// the current duration) with a value, unless it may be nil.
    /// </summary>
    protected void arn(string element, XmlNodeList nodes, int period, bool isNil)
    {
        ReportContextBuilder expected = period == 1 ? arb : aqz;
        bool found = false;
        foreach (XmlNode node in nodes)
        {
            if (arr(node, "contextRef") != expected.jt())
            {
                continue;
            }
            found = true;
            if (node.InnerText.Trim().Length == 0 && !isNil)
            {
                arq(element, "Element " + element + " has no value in context " + expected.jt() + ".", 3, string.Empty, arr(node, "id"), aj.Mandatory, expected.jt(), new string[0]);
            }
        }
        if (!found)
        {
            arq(element, "Element " + element + " is mandatory in context " + expected.jt() + ".", 3, string.Empty, string.Empty, aj.Mandatory, expected.jt(), new string[0]);
        }
    }

    /// <summary>
    /// Every value must be a number not below zero; an empty value passes where the element may be
    /// nil. Returns true when all pass.
    /// </summary>
    protected bool aro(string element, XmlNodeList nodes, bool isNil)
    {
        bool passed = true;
        decimal value;
        foreach (XmlNode node in nodes)
        {
            string text = node.InnerText.Trim();
            if (isNil && (text.Length == 0 || ((XmlElement)node).GetAttribute("nil", SchemaInstanceNamespace) == "true"))
            {
                continue;
            }
            if (!decimal.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) || value < 0m)
            {
                passed = false;
                arq(element, "Value " + text + " of " + element + " in context " + arr(node, "contextRef") + " must be a number not below zero.", 6, string.Empty, arr(node, "id"), aj.NonNegativeAndLessThanElement, arr(node, "contextRef"), new string[0]);
            }
        }
        return passed;
    }

    /// <summary>
    /// Keeps every xbrli:context by id and picks those of the period: the duration from aqv to aqw,
    /// the instant at aqw, the previous year's duration and the instant at its end. Contexts with a
    /// segment or scenario are not the period's own.
    /// </summary>
    private void ReadContexts()
    {
        XmlNamespaceManager names = new XmlNamespaceManager(ard.NameTable);
        names.AddNamespace("xbrli", InstanceNamespace);
        foreach (XmlElement context in ard.SelectNodes("//xbrli:context", names))
        {
            ReportContextBuilder builder = new ReportContextBuilder();
            builder.ju(context.GetAttribute("id"));
            aqs[builder.jt()] = builder;
            bool plain = context.SelectSingleNode(".//xbrli:segment|.//xbrli:scenario", names) == null;
            if (context.SelectSingleNode("xbrli:period/xbrli:instant", names) != null)
            {
                DateTime instant = PeriodDate(context, "xbrli:period/xbrli:instant", names);
                builder.jw(PeriodKind.Instant);
                builder.kc(instant);
                if (plain && builder.jt() != string.Empty)
                {
                    if (arb == null && instant == aqw)
                    {
                        arb = builder;
                    }
                    if (arc == null && instant == aqy)
                    {
                        arc = builder;
                    }
                }
                continue;
            }
            builder.jw(PeriodKind.Duration);
            DateTime start = PeriodDate(context, "xbrli:period/xbrli:startDate", names);
            DateTime end = PeriodDate(context, "xbrli:period/xbrli:endDate", names);
            if (plain && builder.jt() != string.Empty)
            {
                if (aqz == null && start == aqv && end == aqw)
                {
                    aqz = builder;
                }
                if (ara == null && start == aqv.AddYears(-1) && end == aqy)
                {
                    ara = builder;
                }
            }
        }
    }

    private static DateTime PeriodDate(XmlNode context, string path, XmlNamespaceManager names)
    {
        XmlNode node = context.SelectSingleNode(path, names);
        return ValueConverter.bfc(node == null ? null : node.InnerText).Date;
    }
}
