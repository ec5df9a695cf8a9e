/*
 * Checks the report validator and its document classes against small XBRL instances written to
 * temporary files. WriteInstance and Context build the instance text from parts. PeriodContexts
 * supplies an FY duration and an AsOf instant at its end. Each test builds a validator or document
 * over such a file for a chosen period and reads its validation table or fields. RuleProbe
 * subclasses DocumentBase so the protected mandatory and non-negative checks can be called one
 * element at a time, all adding rows to one shared results table.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

public class ValidationTests
{
    /// <summary>
    /// Writes a whole instance to a temp file and returns its path. The instance has the xbrli,
    /// link, xsi and in prefixes declared, a schemaRef, the given contexts, one INR unit and the
    /// given facts. The file name comes from a new GUID, so each call gets its own file.
    /// </summary>
    internal static string WriteInstance(string contexts, string facts)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "-instance.xml");
        File.WriteAllText(path, "<xbrli:xbrl xmlns:xbrli='http://www.xbrl.org/2003/instance' xmlns:link='http://www.xbrl.org/2003/linkbase' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:in='http://example.com/in'>"
            + "<link:schemaRef xmlns:xlink='http://www.w3.org/1999/xlink' xlink:type='simple' xlink:href='in.xsd'/>" + contexts
            + "<xbrli:unit id='INR'><xbrli:measure>iso4217:INR</xbrli:measure></xbrli:unit>" + facts + "</xbrli:xbrl>");
        return path;
    }

    /// <summary>
    /// Builds a context with a fixed entity identifier. A segment, when given, goes inside the
    /// entity. The period argument is raw period markup, either an instant or a start and an end
    /// date.
    /// </summary>
    internal static string Context(string id, string period, string segment = "")
    {
        return "<xbrli:context id='" + id + "'><xbrli:entity><xbrli:identifier scheme='http://example.com'>U1</xbrli:identifier>" + segment + "</xbrli:entity><xbrli:period>" + period + "</xbrli:period></xbrli:context>";
    }

    /// <summary>
    /// FY is a duration and AsOf is an instant at FY's end date. Neither has a segment.
    /// </summary>
    internal static readonly string PeriodContexts = Context("FY", "<xbrli:startDate>2023-04-01</xbrli:startDate><xbrli:endDate>2024-03-31</xbrli:endDate>") + Context("AsOf", "<xbrli:instant>2024-03-31</xbrli:instant>");

    private static DataTable Validate(string instance)
    {
        // Fixes the period to the same year PeriodContexts covers, so a test only varies the
        // instance.
        return new XbrlReportValidator(instance, string.Empty, new DateTime(2023, 4, 1), new DateTime(2024, 3, 31), ConfigurationOptions.Validate).BuildValidationTable();
    }

    [Fact]
    public void ValidatingAnInstanceWithThePeriodsContextsStopsAtTheFirstHeaderCheckWithOneRow()
    {
        DataTable results = Validate(WriteInstance(PeriodContexts, "<in:Revenue contextRef='FY' unitRef='INR' decimals='0'>100</in:Revenue>"));

        // Even with both period contexts present and one fact, the table holds only this one
        // header row.
        Assert.Single(results.Rows);
        Assert.Equal("ContentOfReport", results.Rows[0]["Rule"]);
        Assert.Equal(1, results.Rows[0]["Row_Num"]);

        // With only the two years' durations, the missing instants are built each at its own date.
        XbrlReportValidator validator = new XbrlReportValidator(WriteInstance(Context("FY", "<xbrli:startDate>2023-04-01</xbrli:startDate><xbrli:endDate>2024-03-31</xbrli:endDate>") + Context("PY", "<xbrli:startDate>2022-04-01</xbrli:startDate><xbrli:endDate>2023-03-31</xbrli:endDate>"), string.Empty), string.Empty, new DateTime(2023, 4, 1), new DateTime(2024, 3, 31), ConfigurationOptions.Validate);
        // The table is built only so that the instants get set; its rows are ignored here.
        validator.BuildValidationTable();
        // Reads a private field declared on DocumentBase, which the validator inherits, and takes
        // the id of the context builder stored there.
        Func<string, string> instant = name => ((ReportContextBuilder)typeof(DocumentBase).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(validator)).GetId();
        // The current instant's id ends in FY's end year, and the previous one ends in PY's end
        // year.
        Assert.EndsWith("2024", instant("currentInstant"));
        Assert.EndsWith("2023", instant("previousInstant"));
    }

    [Fact]
    public void ValidatingWithoutTheDurationContextReportsNoContextFoundOnly()
    {
        // The instant alone does not do; nor does a duration of the period that carries a segment.
        string segment = "<xbrli:segment><xbrldi:explicitMember xmlns:xbrldi='http://xbrl.org/2006/xbrldi' dimension='in:Axis'>in:Member</xbrldi:explicitMember></xbrli:segment>";
        DataTable results = Validate(WriteInstance(Context("AsOf", "<xbrli:instant>2024-03-31</xbrli:instant>") + Context("FYSeg", "<xbrli:startDate>2023-04-01</xbrli:startDate><xbrli:endDate>2024-03-31</xbrli:endDate>", segment), string.Empty));

        // The table holds just this one row, so no other rule is reported once the duration
        // context is missing.
        Assert.Single(results.Rows);
        Assert.Equal("NoContextFound", results.Rows[0]["Rule"]);
        Assert.Equal(0, results.Rows[0]["ErrorCode"]);
    }

    [Fact]
    public void DocumentContextsResolveTheirPrefixesAndConfirmThePeriodsContexts()
    {
        // Revenue is nil in FY, so the instance has both period contexts and a single nil fact.
        string instance = WriteInstance(PeriodContexts, "<in:Revenue contextRef='FY' unitRef='INR' xsi:nil='true'/>");
        ValidationResult result = new ValidationResult(instance, string.Empty, new DateTime(2023, 4, 1), new DateTime(2024, 3, 31), ConfigurationOptions.Validate);
        XmlDocumentContext context = new XmlDocumentContext(instance, string.Empty, new DateTime(2023, 4, 1), new DateTime(2024, 3, 31), ConfigurationOptions.Validate);

        // ValidationResult and XmlDocumentContext both expose the loaded Instance and a namespace
        // manager that resolves the xbrli, link and xsi prefixes these queries use.
        Assert.Equal(2, result.Instance.SelectNodes("//xbrli:context", result.lookupNamespaces).Count);
        Assert.Single(result.Instance.SelectNodes("//link:schemaRef", result.lookupNamespaces));
        Assert.Single(context.Instance.SelectNodes("//*[@xsi:nil='true']", context.lookupNamespaces));
        // With both contexts present for this year, ValidationResult reports nothing.
        Assert.Empty(result.BuildValidationTable().Rows);

        // A year later neither context of the period is there.
        DataTable missing = new XmlDocumentContext(instance, string.Empty, new DateTime(2024, 4, 1), new DateTime(2025, 3, 31), ConfigurationOptions.Validate).BuildValidationTable();
        // Only the first two rows are checked, and both must be NoContextFound.
        Assert.Equal(new object[] { "NoContextFound", "NoContextFound" }, new object[] { missing.Rows[0]["Rule"], missing.Rows[1]["Rule"] });
    }

    /// <summary>
    /// Opens DocumentBase's protected checks to the tests, one element at a time, over a fixed
    /// year.
    /// </summary>
    private sealed class RuleProbe : DocumentBase
    {
        public RuleProbe(string instance) : base(instance, string.Empty, new DateTime(2023, 4, 1), new DateTime(2024, 3, 31), ConfigurationOptions.Validate)
        {
            // Replaces the inherited manager with one that maps only the in prefix, which is
            // enough for the //in:... queries below.
            lookupNamespaces = new System.Xml.XmlNamespaceManager(Instance.NameTable);
            lookupNamespaces.AddNamespace("in", "http://example.com/in");
        }

        public DataTable Mandatory(string element, int period, bool isNil)
        {
            // Passes every node that matches the element. Rows for failures go into the inherited
            // results table, which keeps growing across calls.
            CheckMandatory(element, Instance.SelectNodes("//" + element, lookupNamespaces), period, isNil);
            return results;
        }

        public bool NonNegative(string element, bool isNil)
        {
            // Returns whether the matched facts passed. A failing fact also adds a row to the same
            // results table.
            return CheckNonNegative(element, Instance.SelectNodes("//" + element, lookupNamespaces), isNil);
        }
    }

    [Fact]
    public void MandatoryAndNonNegativeChecksReportEachFailingFact()
    {
        // Revenue and Cash sit at the AsOf instant, and Cash is empty. Loss is negative and Note
        // is not a number, both in FY. Tax is nil in FY.
        RuleProbe probe = new RuleProbe(WriteInstance(PeriodContexts, "<in:Revenue contextRef='AsOf'>5</in:Revenue><in:Cash contextRef='AsOf'></in:Cash><in:Loss contextRef='FY'>-3</in:Loss><in:Note contextRef='FY'>n/a</in:Note><in:Tax contextRef='FY' xsi:nil='true'/>"));

        // Revenue is only at the instant, not in the duration; Cash is empty; Tax may be nil.
        probe.Mandatory("in:Revenue", 2, false);
        probe.Mandatory("in:Revenue", 1, false);
        probe.Mandatory("in:Cash", 1, false);
        // Of these four calls, only two rows result: Revenue with Period FY, then Cash with Period
        // AsOf, its own context. Tax, allowed to be nil here, adds none.
        DataTable results = probe.Mandatory("in:Tax", 2, true);
        Assert.Equal(new[] { "in:Revenue|FY", "in:Cash|AsOf" }, results.Rows.Cast<DataRow>().Select(row => row["ElementName"] + "|" + row["Period"]).ToArray());

        // Revenue's 5 passes, and Tax passes because nil is allowed. The -3 and the text n/a both
        // fail.
        Assert.True(probe.NonNegative("in:Revenue", false));
        Assert.True(probe.NonNegative("in:Tax", true));
        Assert.False(probe.NonNegative("in:Loss", false));
        Assert.False(probe.NonNegative("in:Note", false));
        // results is the same table Mandatory returned, so the two failed non-negative checks
        // appear after the two mandatory rows.
        Assert.Equal(new[] { "Mandatory", "Mandatory", "NonNegativeAndLessThanElement", "NonNegativeAndLessThanElement" }, results.Rows.Cast<DataRow>().Select(row => (string)row["Rule"]).ToArray());
    }
}
