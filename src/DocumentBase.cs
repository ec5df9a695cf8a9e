/*
 * Loads an XBRL instance from a file, reads its contexts and collects validation findings in a
 * results table that derived validators fill. The constructor cuts the period bounds to whole
 * dates, sets the previous period's end to the day before the start, builds the result columns and
 * then reads the contexts, so the four period contexts are known before any check runs.
 * BuildValidationTable reports missing period contexts. The protected checks match nodes by
 * contextRef against those contexts and add one numbered row per finding through AddResult.
 */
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
    /// <summary>
    /// The XBRL instance namespace is bound to the xbrli prefix for the context queries; the second
    /// constant is the XML Schema instance namespace that carries the nil attribute.
    /// </summary>
    private const string InstanceNamespace = "http://www.xbrl.org/2003/instance";
    private const string SchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

    /// <summary>
    /// A finding stores the member's name as text in the Rule column, so renaming a member changes
    /// what the results show.
    /// </summary>
    public enum RuleKind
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

    protected internal XmlDocument Instance = new XmlDocument();
    protected internal XmlNamespaceManager lookupNamespaces;
    protected ColumnKinds tables;
    protected DataTable results = new DataTable();
    /// <summary>
    /// Every context of the instance, keyed by id; a later context with a repeated id replaces the
    /// earlier one here.
    /// </summary>
    protected Dictionary<string, ReportContextBuilder> contexts = new Dictionary<string, ReportContextBuilder>();
    protected DateTime periodStart;
    protected DateTime periodEnd;
    protected DateTime previousPeriodEnd;
    /// <summary>
    /// These four stay null when the instance has no matching context; BuildValidationTable reports
    /// only the two current ones.
    /// </summary>
    protected ReportContextBuilder currentDuration;
    protected ReportContextBuilder previousDuration;
    protected ReportContextBuilder currentInstant;
    protected ReportContextBuilder previousInstant;

    protected DocumentBase(string instancePath, string entryPath, DateTime from, DateTime to, ConfigurationOptions option)
    {
        Instance.Load(instancePath);
        periodStart = from.Date;
        periodEnd = to.Date;
        // For a period of 2023-04-01 to 2024-03-31, the previous year ends on 2023-03-31, the date
        // that the previous instant and duration must match.
        previousPeriodEnd = periodStart.AddDays(-1);
        // Column names follow the fields that the review panel binds and reads.
        results.Columns.Add("Row_Num", typeof(int));
        results.Columns.Add("ElementName");
        results.Columns.Add("Value");
        results.Columns.Add("Attribute");
        results.Columns.Add("Occurrence");
        results.Columns.Add("ErrorCode", typeof(int));
        results.Columns.Add("Rule");
        results.Columns.Add("Period");
        results.Columns.Add("Details");
        // Runs last because it compares contexts against the period dates set above.
        ReadContexts();
    }

    /// <summary>
    /// The base processing: the contexts of the period that the rules rely on must be there.
    /// </summary>
    public virtual DataTable BuildValidationTable()
    {
        // A missing context still yields a table, with one row for each missing current context,
        // alongside whatever derived checks add.
        if (currentDuration == null)
        {
            AddResult("xbrli:context", "No duration context from " + periodStart.ToString("yyyy-MM-dd") + " to " + periodEnd.ToString("yyyy-MM-dd") + " was found.", 0, string.Empty, string.Empty, RuleKind.NoContextFound, string.Empty, new string[0]);
        }
        if (currentInstant == null)
        {
            AddResult("xbrli:context", "No instant context at " + periodEnd.ToString("yyyy-MM-dd") + " was found.", 0, string.Empty, string.Empty, RuleKind.NoContextFound, string.Empty, new string[0]);
        }
        return results;
    }

    protected DataTable AddResult(string element, string message, int code, string occurrence, string attribute, RuleKind kind, string context, string[] extra)
    {
        // Row_Num counts from 1 in the order findings are added. The message fills the Value
        // column, the context id fills Period, and the extra texts are joined with commas into
        // Details.
        results.Rows.Add(results.Rows.Count + 1, element, message, attribute, occurrence, code, kind.ToString(), context, string.Join(", ", extra));
        return results;
    }

    protected string AttributeValue(XmlNode node, string attribute)
    {
        // A node without an attribute collection, such as a text node, or without the attribute
        // gives an empty string rather than null, so callers can compare the result directly.
        XmlAttribute found = node.Attributes == null ? null : node.Attributes[attribute];
        return found == null ? string.Empty : found.Value;
    }

    /// <summary>
    /// The element must be reported in the expected context (1: the current instant, otherwise
    /// the current duration) with a value, unless it may be nil.
    /// </summary>
    protected void CheckMandatory(string element, XmlNodeList nodes, int period, bool isNil)
    {
        // Any period number other than 1 selects the current duration.
        ReportContextBuilder expected = period == 1 ? currentInstant : currentDuration;
        bool found = false;
        foreach (XmlNode node in nodes)
        {
            // Nodes reported in other contexts are ignored, so a value that exists only in the
            // previous period does not satisfy the rule.
            if (AttributeValue(node, "contextRef") != expected.GetId())
            {
                continue;
            }
            found = true;
            // An empty value still counts as present, so it gets its own row instead of the
            // mandatory-element row below.
            if (node.InnerText.Trim().Length == 0 && !isNil)
            {
                AddResult(element, "Element " + element + " has no value in context " + expected.GetId() + ".", 3, string.Empty, AttributeValue(node, "id"), RuleKind.Mandatory, expected.GetId(), new string[0]);
            }
        }
        if (!found)
        {
            AddResult(element, "Element " + element + " is mandatory in context " + expected.GetId() + ".", 3, string.Empty, string.Empty, RuleKind.Mandatory, expected.GetId(), new string[0]);
        }
    }

    /// <summary>
    /// Every value must be a number not below zero; an empty value passes where the element may be
    /// nil. Returns true when all pass.
    /// </summary>
    protected bool CheckNonNegative(string element, XmlNodeList nodes, bool isNil)
    {
        bool passed = true;
        decimal value;
        foreach (XmlNode node in nodes)
        {
            string text = node.InnerText.Trim();
            // A nil-able element passes when its text is empty or xsi:nil is true; without isNil,
            // such a value fails the parse below.
            if (isNil && (text.Length == 0 || ((XmlElement)node).GetAttribute("nil", SchemaInstanceNamespace) == "true"))
            {
                continue;
            }
            // Parsing uses the invariant culture with Float style, so 1e3 passes as 1000, while -5
            // fails and so does a value with thousands separators such as 1,000.
            if (!decimal.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) || value < 0m)
            {
                // The loop continues after a failure, so every bad value gets its own row with
                // code 6.
                passed = false;
                AddResult(element, "Value " + text + " of " + element + " in context " + AttributeValue(node, "contextRef") + " must be a number not below zero.", 6, string.Empty, AttributeValue(node, "id"), RuleKind.NonNegativeAndLessThanElement, AttributeValue(node, "contextRef"), new string[0]);
            }
        }
        return passed;
    }

    /// <summary>
    /// Keeps every xbrli:context by id and picks those of the period: the duration from periodStart to periodEnd,
    /// the instant at periodEnd, the previous year's duration and the instant at its end. Contexts with a
    /// segment or scenario are not the period's own.
    /// </summary>
    private void ReadContexts()
    {
        // The xbrli prefix must be bound for the XPath queries to match elements in the instance
        // namespace.
        XmlNamespaceManager names = new XmlNamespaceManager(Instance.NameTable);
        names.AddNamespace("xbrli", InstanceNamespace);
        foreach (XmlElement context in Instance.SelectNodes("//xbrli:context", names))
        {
            ReportContextBuilder builder = new ReportContextBuilder();
            builder.SetId(context.GetAttribute("id"));
            // Every context is kept, even one with an empty id or a segment, so later lookups by
            // contextRef still find it.
            contexts[builder.GetId()] = builder;
            // A segment or scenario at any depth keeps a context from being picked as a period
            // context.
            bool plain = context.SelectSingleNode(".//xbrli:segment|.//xbrli:scenario", names) == null;
            if (context.SelectSingleNode("xbrli:period/xbrli:instant", names) != null)
            {
                DateTime instant = PeriodDate(context, "xbrli:period/xbrli:instant", names);
                builder.SetPeriodKind(PeriodKind.Instant);
                builder.SetInstant(instant);
                if (plain && builder.GetId() != string.Empty)
                {
                    // Only the first matching context is picked; a later one with the same date
                    // stays in the dictionary but is not chosen.
                    if (currentInstant == null && instant == periodEnd)
                    {
                        currentInstant = builder;
                    }
                    if (previousInstant == null && instant == previousPeriodEnd)
                    {
                        previousInstant = builder;
                    }
                }
                // An instant context skips the duration dates below.
                continue;
            }
            builder.SetPeriodKind(PeriodKind.Duration);
            DateTime start = PeriodDate(context, "xbrli:period/xbrli:startDate", names);
            DateTime end = PeriodDate(context, "xbrli:period/xbrli:endDate", names);
            if (plain && builder.GetId() != string.Empty)
            {
                if (currentDuration == null && start == periodStart && end == periodEnd)
                {
                    currentDuration = builder;
                }
                // The previous duration runs from one year before periodStart to the day before
                // it, for example 2022-04-01 to 2023-03-31 for the period above.
                if (previousDuration == null && start == periodStart.AddYears(-1) && end == previousPeriodEnd)
                {
                    previousDuration = builder;
                }
            }
        }
    }

    private static DateTime PeriodDate(XmlNode context, string path, XmlNamespaceManager names)
    {
        XmlNode node = context.SelectSingleNode(path, names);
        // The time of day is dropped so that a date with a time still equals the date-only period
        // bounds.
        return ValueConverter.ToDate(node == null ? null : node.InnerText).Date;
    }
}
