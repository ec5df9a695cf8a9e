/*
 * Checks a loaded instance document against rows of rules and records each finding through
 * AddResult into the inherited results table, which is returned sorted and numbered.
 * BuildValidationTable first calls CheckDocumentInformation, which fills in missing instant
 * contexts and reads header facts from the current duration context into the string fields; if a
 * needed fact or context is missing, it records one result and the rule pass never runs. The rule
 * loop reads each rule row and resolves the element's schema row, structure and nodes. It then
 * dispatches on the rule string to an inline check or to one of the private fun helpers. After the
 * loop come a scope pass, a current-versus-previous period pass and a calculation pass.
 * IsApplicable and the two skip methods read the header fields, and strParentOccurrence and
 * strAttribute are shared between stages and helpers, so CheckDocumentInformation must run before
 * any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// Works through members it does not declare, among them Instance, results, tables, contexts,
/// lookupNamespaces and the four period contexts, which the methods below read and write. AddResult
/// returns the results table; some call sites assign that back to results, others drop it.
/// </summary>
internal sealed class XbrlReportValidator : DocumentBase
{
    /// <summary>
    /// CheckDocumentInformation sets this to one of two fixed codes, and it is read through
    /// ValueConverter.ToInt. Value 0 pairs with the primary structure table and 1 with the
    /// alternate one, in IsApplicable, the rule branches and the calculation pass. It is empty
    /// until that method runs.
    /// </summary>
    string strDocumentType = string.Empty;
    /// <summary>
    /// Raw text of the nature-of-report fact. It is compared case-insensitively with the
    /// EntityScope names, and in two rules with one fixed string, to decide which scope checks run.
    /// </summary>
    string strNatureOfReports = string.Empty;
    /// <summary>
    /// Filled only in the first branch of CheckDocumentInformation. IsSkippedForInstanceType, the
    /// equal-totals rule and the calculation pass test it against two fixed values.
    /// </summary>
    string strInstanceType = string.Empty;
    /// <summary>
    /// Filled only in the other branch of CheckDocumentInformation. IsSkippedForAlternateType and
    /// the calculation pass compare it with two fixed values.
    /// </summary>
    string strAlternateInstanceType = string.Empty;
    /// <summary>
    /// Read in the same branch as strInstanceType, so it stays empty when the other branch runs.
    /// Both skip methods and the calculation pass use it to drop two fixed structures.
    /// </summary>
    string strCashFlowType = string.Empty;
    /// <summary>
    /// Working list for funValidateTupleDetails. Each call clears it, then fills it with the
    /// required names not found among the tuple's children, each followed by a fixed separator.
    /// </summary>
    string strMissingElements = string.Empty;
    /// <summary>
    /// Occurrence value shared across stages: funValidatePercent, the scope pass and the period
    /// pass write it. funAddMissingPeriodRow reads whatever the period pass left here, which is the
    /// value for the last node that pass looked at.
    /// </summary>
    string strParentOccurrence = string.Empty;
    /// <summary>
    /// Attribute value of the node that funValidatePAN or funValidatePercent is checking. Each loop
    /// pass overwrites it before it is used.
    /// </summary>
    string strAttribute = string.Empty;
    string strReportingFor = string.Empty;
    /// <summary>
    /// Created with the validator and used once, in BuildValidationTable, to load the rule rows for
    /// a fixed description.
    /// </summary>
    ReportDataSource objDataSource = DataSourceFactory.Create(true);

    /// <summary>
    /// The base constructor runs before this body, and the body reads Instance.NameTable, so
    /// DocumentBase must have set Instance by then.
    /// </summary>
    public XbrlReportValidator(string strFileXBRLPath, string strFileEntryPath, DateTime FromDate, DateTime ToDate, ConfigurationOptions ImportOption) : base(strFileXBRLPath, strFileEntryPath, FromDate, ToDate, ImportOption)
    {
        // Replaces tables with a new set. BuildValidationTable later asks it for the schema,
        // calculation and script-data tables, and CheckDocumentInformation sets its Scope.
        tables = new ValidationTableSet();
        // Built on the document's own name table. Each SelectNodes call in the class passes this
        // manager, so that prefixed names in its query strings resolve.
        lookupNamespaces = new XmlNamespaceManager(Instance.NameTable);
        // Registers three prefix and namespace pairs. A query that uses a prefix not registered
        // here fails when SelectNodes evaluates it.
        lookupNamespaces.AddNamespace(ResourceStrings.ckz(-733985652), ResourceStrings.ckz(-733985616));
        lookupNamespaces.AddNamespace(ResourceStrings.ckz(-733973520), ResourceStrings.ckz(-733973532));
        lookupNamespaces.AddNamespace(ResourceStrings.ckz(-733974006), ResourceStrings.ckz(-733973960));
    }

    /// <summary>
    /// Runs the rules on the loaded document and returns the sorted results.
    /// </summary>
    public override DataTable BuildValidationTable()
    {
        // True means a header fact or context was missing and one finding has already been added.
        // The unsorted results are then returned without base processing, without the rule pass
        // and without the serial numbering at the end.
        if (CheckDocumentInformation())
        {
            return results;
        }

        // Base processing runs only after the header facts have been read. The rule loop below
        // relies on the contexts (currentInstant, currentDuration) that are created or confirmed there.
        base.BuildValidationTable();

        // A separate set, used only for its Scope and for the structure membership tests in this
        // method. The field tables keeps the scope that CheckDocumentInformation gave it.
        ValidationTableSet objValidationTables = new ValidationTableSet();
        // Case-insensitive test against the consolidated name; any other value, including an empty
        // one, makes this set Standalone.
        if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Consolidated).ToLower())
        {
            objValidationTables.Scope = EntityScope.Consolidated;
        }
        else
        {
            objValidationTables.Scope = EntityScope.Standalone;
        }

        // Rules are fetched by a fixed description string. Each returned row supplies the rule
        // name and element id, plus, depending on the rule, a parent element and one or two
        // targets read from further columns.
        string strDescriptionOfLineItem = ResourceStrings.ckz(-733973944);
        DataTable dtRules = objDataSource.GetRules(strDescriptionOfLineItem);
        // Schema rows are looked up by primary key below, script-data rows by a filter expression,
        // and calculation rows through DefaultView in the calculation pass.
        DataTable dtSchema = tables.GetSchema();
        DataTable dtCalculation = tables.GetCalculations();
        DataTable dtScriptData = tables.GetScriptData();
        // Called for its effect on tables; its return value is not kept.
        tables.GetStructures();

        XmlNodeList objNodes = null;
        XmlNodeList objParentNodes = null;
        DataRow objRow = null;
        // Taken once, so every date test in one run compares against the same moment even if the
        // run is long.
        DateTime SystemDate = System.DateTime.Now;
        string strElementId = string.Empty;
        string strParentElement = string.Empty;
        int intPeriod = 0;
        string strPeriodContext = string.Empty;
        string strTargetElement = string.Empty;
        string strSecondTargetElement = string.Empty;
        string strStructure = string.Empty;
        string strOccurrence = string.Empty;
        bool isNil = false;
        string strAttributeValue = string.Empty;
        string strTargetAttributeValue = string.Empty;
        string strNodeContext = string.Empty;
        string strRule = string.Empty;

        // Only the first branch whose fixed string equals the rule runs, because each branch ends
        // by moving to the next rule. A rule string that matches no branch adds nothing.
        if (dtRules.Rows.Count > 0)
        {
            for (int num = 0; num < dtRules.Rows.Count; num++)
            {
                // Cleared per rule, so a branch that does not read the target column cannot pick
                // up the previous rule's value. The other loop variables are reassigned where they
                // are used.
                strTargetElement = string.Empty;
                strRule = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733901574)]);
                strElementId = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733887296)]);
                // Schema keys use '_' where element ids use ':', so an id such as "ns:Item" is
                // looked up as "ns_Item". A rule whose element has no schema row is skipped before
                // any node is selected.
                objRow = dtSchema.Rows.Find(strElementId.Replace(':', '_'));
                if (objRow == null)
                {
                    continue;
                }

                // Period kind 1 means the element is checked against the current instant context
                // (currentInstant), and 2 means the current duration context (currentDuration). Anything other than the
                // single matching schema value becomes 2.
                intPeriod = ValueConverter.ToText(objRow[ResourceStrings.ckz(-733874859)]).ToLower() == ResourceStrings.ckz(-733900477) ? 1 : 2;
                // Both contexts are non-null here. CheckDocumentInformation builds currentInstant
                // when it is missing, and when currentDuration is missing it returns true, which
                // ends the method before this point.
                strPeriodContext = intPeriod == 1 ? currentInstant.GetId() : currentDuration.GetId();
                // A non-empty parent element switches some rules from document-wide lookups to
                // lookups among the node's siblings.
                strParentElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733886597)]);

                // The same schema flag decides the query prefix here, sets isNil in several
                // branches and makes GetOccurrence return the parent's name.
                if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                {
                    objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973868) + strElementId, lookupNamespaces);
                }
                else
                {
                    objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strElementId, lookupNamespaces);
                }

                // The first script-data row matching the element supplies its structure, so each
                // rule element needs at least one such row. That structure then decides
                // applicability and which skip lists apply.
                strStructure = ValueConverter.ToText(dtScriptData.Select(ResourceStrings.ckz(-733973837) + strElementId.Replace(':', '_') + ResourceStrings.ckz(-733887272))[0][ResourceStrings.ckz(-733875166)]);

                // Rules for structures outside the current document type's table are ignored, as
                // are rules with an empty element id.
                if (!IsApplicable(objValidationTables, strStructure) || strElementId == string.Empty)
                {
                    continue;
                }

                // The element is treated as nil-capable or tuple-held when its schema flag is set,
                // and that flag is passed to CheckMandatory. Document type 0 and type 1 each use their own
                // structure-membership test and skip table.
                if (strRule == ResourceStrings.ckz(-733969866))
                {
                    if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                    {
                        isNil = true;
                    }
                    else
                    {
                        isNil = false;
                    }
                    // Document type 0 is checked with IsPrimaryStructure and the primary instance and cash-flow
                    // skip lists. Type 1 falls through to IsAlternateStructure and the alternate skip lists. A
                    // document never goes through both.
                    if (objValidationTables.IsPrimaryStructure(strStructure) && ValueConverter.ToInt(strDocumentType) == 0)
                    {
                        if (!IsSkippedForInstanceType(strStructure))
                        {
                            CheckMandatory(strElementId, objNodes, intPeriod, isNil);
                        }
                        continue;
                    }
                    if (!objValidationTables.IsAlternateStructure(strStructure) || ValueConverter.ToInt(strDocumentType) != 1)
                    {
                        continue;
                    }
                    if (!IsSkippedForAlternateType(strStructure))
                    {
                        CheckMandatory(strElementId, objNodes, intPeriod, isNil);
                    }
                    continue;
                }

                // Checks that each reported node sits in the expected context for its period kind,
                // and reports the element as missing when it has no nodes. Type-0 and type-1
                // documents run separate copies of this logic, with different messages.
                if (strRule == ResourceStrings.ckz(-733904484))
                {
                    strNodeContext = string.Empty;
                    // For consolidated reports, elements whose '_' form appears in
                    // ReferenceData.SpecialNames are exempt from this rule.
                    if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Consolidated).ToLower() && Array.IndexOf(ReferenceData.SpecialNames, strElementId.Replace(':', '_')) != -1)
                    {
                        continue;
                    }
                    if (objValidationTables.IsPrimaryStructure(strStructure) && ValueConverter.ToInt(strDocumentType) == 0)
                    {
                        if (IsSkippedForInstanceType(strStructure))
                        {
                            continue;
                        }
                        // Example: with period kind 1, a current instant id "I0" and two nodes
                        // with contexts "I0" and "D0", only the second node produces a result.
                        if (objNodes.Count != 0)
                        {
                            for (int i = 0; i < objNodes.Count; i++)
                            {
                                strOccurrence = GetOccurrence(objRow, objNodes[i]);
                                strNodeContext = GetContextRef(objNodes[i]);
                                if (intPeriod == 1)
                                {
                                    if (currentInstant.GetId() != strNodeContext)
                                    {
                                        AddResult(strElementId, ResourceStrings.ckz(-733972930) + currentInstant.GetId() + ResourceStrings.ckz(-733921486), 3, strOccurrence, GetNodeAttribute(objNodes[i]), DocumentBase.RuleKind.Mandatory, currentInstant.GetId(), new string[0]);
                                    }
                                }
                                else if (currentDuration.GetId() != strNodeContext)
                                {
                                    AddResult(strElementId, ResourceStrings.ckz(-733972930) + currentDuration.GetId() + ResourceStrings.ckz(-733921486), 3, strOccurrence, GetNodeAttribute(objNodes[i]), DocumentBase.RuleKind.Mandatory, currentDuration.GetId(), new string[0]);
                                }
                            }
                            continue;
                        }
                        // With no node at all, a single result names the context the element was
                        // expected in; it has no occurrence or attribute.
                        if (intPeriod == 1)
                        {
                            AddResult(strElementId, ResourceStrings.ckz(-733972914) + currentInstant.GetId() + ResourceStrings.ckz(-733921486), 3, string.Empty, string.Empty, DocumentBase.RuleKind.Mandatory, currentInstant.GetId(), new string[0]);
                            continue;
                        }
                        AddResult(strElementId, ResourceStrings.ckz(-733972914) + currentDuration.GetId() + ResourceStrings.ckz(-733921486), 3, string.Empty, string.Empty, DocumentBase.RuleKind.Mandatory, currentDuration.GetId(), new string[0]);
                        continue;
                    }
                    // From here on, only a type-1 document whose structure is in the alternate
                    // table goes on; anything else ends the rule.
                    if (!objValidationTables.IsAlternateStructure(strStructure) || ValueConverter.ToInt(strDocumentType) != 1)
                    {
                        continue;
                    }
                    if (IsSkippedForAlternateType(strStructure))
                    {
                        continue;
                    }
                    // Same per-node context test as in the type-0 copy, but the message lacks the
                    // closing string that copy appends.
                    if (objNodes.Count != 0)
                    {
                        for (int i = 0; i < objNodes.Count; i++)
                        {
                            strOccurrence = GetOccurrence(objRow, objNodes[i]);
                            strNodeContext = GetContextRef(objNodes[i]);
                            if (intPeriod == 1)
                            {
                                if (currentInstant.GetId() != strNodeContext)
                                {
                                    AddResult(strElementId, ResourceStrings.ckz(-733972930) + currentInstant.GetId(), 3, strOccurrence, GetNodeAttribute(objNodes[i]), DocumentBase.RuleKind.Mandatory, currentInstant.GetId(), new string[0]);
                                }
                            }
                            else if (currentDuration.GetId() != strNodeContext)
                            {
                                AddResult(strElementId, ResourceStrings.ckz(-733972930) + currentDuration.GetId(), 3, strOccurrence, GetNodeAttribute(objNodes[i]), DocumentBase.RuleKind.Mandatory, currentDuration.GetId(), new string[0]);
                            }
                        }
                        continue;
                    }
                    // Unlike the type-0 path, a missing element is reported with a fixed message
                    // and no context id.
                    AddResult(strElementId, ResourceStrings.ckz(-733972838), 3, string.Empty, string.Empty, DocumentBase.RuleKind.Mandatory, string.Empty, new string[0]);
                    continue;
                }

                // Requires the element to appear at least once; when it is absent, one result is
                // added.
                if (strRule == ResourceStrings.ckz(-733973856))
                {
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    // && binds tighter than ||. The rule is therefore skipped either when the
                    // report is consolidated and the target equals the fixed value, or whenever
                    // the element has nodes.
                    if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Consolidated).ToLower() && strTargetElement == ResourceStrings.ckz(-733972788) || objNodes.Count > 0)
                    {
                        continue;
                    }
                    // No occurrence or context is given, because there is no node to take them
                    // from.
                    results = AddResult(strElementId, ResourceStrings.ckz(-733972739), 3, string.Empty, string.Empty, DocumentBase.RuleKind.MandatoryAtLeastOneElement, string.Empty, new string[0]);
                    continue;
                }

                // The target column holds a comma-separated list of element names. When any of
                // them occurs, the element's first node must have child nodes.
                if (strRule == ResourceStrings.ckz(-733973795))
                {
                    bool isEmptyTuple = false;
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    string[] arrTargets = strTargetElement.Split(',');
                    if (arrTargets.Length <= 0)
                    {
                        continue;
                    }
                    // The element query does not depend on the target, so each present target
                    // re-tests the same first node. A childless node sets the empty mark; a node
                    // with children clears it and stops the loop. If no target occurs, nothing is
                    // reported.
                    for (int i = 0; i < arrTargets.Length; i++)
                    {
                        objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + arrTargets[i], lookupNamespaces);
                        if (objNodes.Count > 0)
                        {
                            objParentNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strElementId, lookupNamespaces);
                            if (objParentNodes.Count > 0)
                            {
                                if (objParentNodes[0].ChildNodes.Count == 0)
                                {
                                    isEmptyTuple = true;
                                }
                                else
                                {
                                    isEmptyTuple = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (!isEmptyTuple)
                    {
                        continue;
                    }
                    results = AddResult(strElementId, ResourceStrings.ckz(-733976268), 3, string.Empty, string.Empty, DocumentBase.RuleKind.MandatoryAtLeastOneElement, string.Empty, new string[0]);
                    continue;
                }

                // Every node of the element needs a matching target node: among its siblings when
                // the rule has a parent element, otherwise anywhere in the document with the same
                // context reference.
                if (strRule == ResourceStrings.ckz(-733973813))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    objParentNodes = null;
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                        // ParentNode.SelectNodes evaluates the target as a path relative to the
                        // node's parent, so only elements in the same tuple count.
                        if (strParentElement != string.Empty)
                        {
                            objParentNodes = objNodes[i].ParentNode.SelectNodes(strTargetElement, lookupNamespaces);
                        }
                        else
                        {
                            // The document-wide search ties the target to the node through its own
                            // context reference, by way of BuildContextXPath.
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        }
                        // Each node without a target gets its own result. The occurrence column
                        // holds the parent element id with ':' changed to '_', not the node's
                        // parent name.
                        if (objParentNodes.Count == 0)
                        {
                            AddResult(strElementId, ResourceStrings.ckz(-733976168) + strTargetElement + ResourceStrings.ckz(-733976155) + GetContextRef(objNodes[i]), 3, strParentElement.Replace(':', '_'), strAttributeValue, DocumentBase.RuleKind.MandatoryDependency, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Runs only when the element is present; the schema flag is passed to
                // CheckNonNegative as isNil.
                if (strRule == ResourceStrings.ckz(-733973779))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                    {
                        isNil = true;
                    }
                    else
                    {
                        isNil = false;
                    }
                    CheckNonNegative(strElementId, objNodes, isNil);
                    continue;
                }

                // Each value that parses as a date must not be later than SystemDate. Text that
                // does not parse is ignored, and a date equal to SystemDate passes.
                if (strRule == ResourceStrings.ckz(-733973217))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    DateTime dtValue = default(DateTime);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        if (DateTime.TryParse(objNodes[i].InnerText, out dtValue))
                        {
                            strOccurrence = GetOccurrence(objRow, objNodes[i]);
                            // A value one minute after SystemDate is reported, and the result
                            // carries the node's context.
                            if (dtValue > SystemDate)
                            {
                                AddResult(strElementId, ResourceStrings.ckz(-733976119) + GetContextRef(objNodes[i]), 16, strOccurrence, strAttributeValue, DocumentBase.RuleKind.Validity_Against_SystemDate, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                    }
                    continue;
                }

                // funValidatePAN matches the values against a pattern; isNil only changes how the
                // occurrence is derived there.
                if (strRule == ResourceStrings.ckz(-733973191))
                {
                    isNil = false;
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                    {
                        isNil = true;
                    }
                    else
                    {
                        isNil = false;
                    }
                    funValidatePAN(strElementId, objNodes, isNil);
                    continue;
                }

                // Each value must differ from the first target value in the same context. The
                // target is selected with the other query prefix.
                if (strRule == ResourceStrings.ckz(-733973162))
                {
                    string strValue = string.Empty;
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        strValue = ValueConverter.ToText(objNodes[i].InnerText);
                        objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973868), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        // The comparison is ordinal and case-sensitive, and only the first target
                        // node is compared. The result carries the target's context reference.
                        if (objParentNodes.Count > 0 && strValue == objParentNodes[0].InnerText)
                        {
                            results = AddResult(strElementId, ResourceStrings.ckz(-733976566) + strTargetElement + ResourceStrings.ckz(-733976485), 11, strOccurrence, strAttributeValue, DocumentBase.RuleKind.DifferentFrom_TargetElement, GetContextRef(objParentNodes[0]), new string[0]);
                        }
                    }
                    continue;
                }

                // No presence guard is needed, because with no nodes the loop does nothing. The
                // document value is upper-cased before it is compared with the fixed string.
                if (strRule == ResourceStrings.ckz(-733973136))
                {
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        if (ValueConverter.ToText(objNodes[i].InnerText).ToUpper() != ResourceStrings.ckz(-733903255))
                        {
                            strOccurrence = GetOccurrence(objRow, objNodes[i]);
                            AddResult(strElementId, ResourceStrings.ckz(-733976500) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 3, strOccurrence, GetNodeAttribute(objNodes[i]), DocumentBase.RuleKind.IndianCurrencyCode, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                if (strRule == ResourceStrings.ckz(-733973149))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        DateTime dtBirth = default(DateTime);
                        // Under 18 until the eighteenth birthday. Dates that are not in the past
                        // are skipped, and so is any text that does not parse.
                        if (DateTime.TryParse(objNodes[i].InnerText, out dtBirth) && dtBirth < SystemDate && dtBirth.AddYears(18) > SystemDate)
                        {
                            // Example: a date 17 years before SystemDate plus 18 years lands one
                            // year after it, so it is reported. A date exactly 18 years back lands
                            // on SystemDate, which is not greater, so it passes.
                            AddResult(strElementId, ResourceStrings.ckz(-733976423) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 19, strOccurrence, strAttributeValue, DocumentBase.RuleKind.DateBelow18Year, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Each date must not be earlier than the first target date found anywhere in the
                // document in the same context. An unparsable date on either side, or a missing
                // target, adds nothing.
                if (strRule == ResourceStrings.ckz(-733973095))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        DateTime dtValue = default(DateTime);
                        if (DateTime.TryParse(objNodes[i].InnerText, out dtValue))
                        {
                            // The target is searched document-wide with the other query prefix, in
                            // the node's context; only its first node is compared.
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973868), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            if (objParentNodes.Count > 0)
                            {
                                DateTime dtTarget = default(DateTime);
                                // Example: a value one day before the target date is reported,
                                // while an equal date passes because the test is strictly
                                // less-than. Unlike the same-tuple variant below, this result
                                // carries no context id.
                                if (DateTime.TryParse(objParentNodes[0].InnerText, out dtTarget) && dtValue < dtTarget)
                                {
                                    AddResult(strElementId, ResourceStrings.ckz(-733975788) + strTargetElement + ResourceStrings.ckz(-733975764) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 18, strOccurrence, strAttributeValue, DocumentBase.RuleKind.ValidityOfDateAgainst_NonSameTupleElement, string.Empty, new string[0]);
                                }
                            }
                        }
                    }
                    continue;
                }

                // Same date ordering as the previous rule, but the target is searched only among
                // the node's siblings, so dates in different tuples are never compared.
                if (strRule == ResourceStrings.ckz(-733973075))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        DateTime dtValue = default(DateTime);
                        if (DateTime.TryParse(objNodes[i].InnerText, out dtValue))
                        {
                            // The path is relative to the node's parent, so only a target in the
                            // same tuple is compared.
                            objParentNodes = objNodes[i].ParentNode.SelectNodes(strTargetElement, lookupNamespaces);
                            if (objParentNodes.Count > 0)
                            {
                                DateTime dtTarget = default(DateTime);
                                if (DateTime.TryParse(objParentNodes[0].InnerText, out dtTarget) && dtValue < dtTarget)
                                {
                                    AddResult(strElementId, ResourceStrings.ckz(-733975788) + strTargetElement + ResourceStrings.ckz(-733975732) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 17, strOccurrence, strAttributeValue, DocumentBase.RuleKind.ValidityOfDateAgainst_SameTupleElement, GetContextRef(objNodes[i]), new string[0]);
                                }
                            }
                        }
                    }
                    continue;
                }

                if (strRule == ResourceStrings.ckz(-733973006))
                {
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    if (strTargetElement == string.Empty || objNodes.Count <= 0)
                    {
                        continue;
                    }
                    if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                    {
                        isNil = true;
                    }
                    else
                    {
                        isNil = false;
                    }
                    // CheckNonNegative runs its own checks first. The comparison against the target happens
                    // only when CheckNonNegative returns true.
                    if (!CheckNonNegative(strElementId, objNodes, isNil))
                    {
                        continue;
                    }
                    // Example: a value of 120 against a target of 100 in the same context is
                    // reported, while 100 against 100 passes. Only the first target node in the
                    // context is compared.
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        if (objParentNodes.Count > 0 && ValueConverter.ToDecimal(objNodes[i].InnerText) > ValueConverter.ToDecimal(objParentNodes[0].InnerText))
                        {
                            AddResult(strElementId, ResourceStrings.ckz(-733975703) + strTargetElement + ResourceStrings.ckz(-733975636) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733975615), 6, strOccurrence, strAttributeValue, DocumentBase.RuleKind.NonNegativeAndLessThanElement, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Applies whenever the report is not standalone. Each node outside the period
                // context chosen for this element is reported, without an occurrence.
                if (strRule == ResourceStrings.ckz(-733901039))
                {
                    strNodeContext = string.Empty;
                    // The test compares against the standalone name, so the check runs for any
                    // other nature value, including an empty one.
                    if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Standalone).ToLower() || objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strNodeContext = GetContextRef(objNodes[i]);
                        // strPeriodContext was set from the schema row's period kind before the
                        // branches. Instant elements are therefore compared with currentInstant
                        // and all others with currentDuration.
                        if (strNodeContext != strPeriodContext)
                        {
                            AddResult(strElementId, ResourceStrings.ckz(-733975606) + strNodeContext + ResourceStrings.ckz(-733921486), 1, string.Empty, strAttributeValue, DocumentBase.RuleKind.NotInConsolidatedDocument, string.Empty, new string[0]);
                        }
                    }
                    continue;
                }

                // funValidatePercent does the range checking, once per node.
                if (strRule == ResourceStrings.ckz(-733973474))
                {
                    isNil = false;
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
                    {
                        isNil = true;
                    }
                    else
                    {
                        isNil = false;
                    }
                    funValidatePercent(strElementId, objNodes, isNil);
                    continue;
                }

                // Runs from the target's side: every target node with a value above zero needs the
                // element in the same context.
                if (strRule == ResourceStrings.ckz(-733973492))
                {
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    // objNodes is replaced with the target's nodes here. This does not carry into
                    // the next rule, because each iteration selects the element's nodes again
                    // before the branches.
                    objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strTargetElement, lookupNamespaces);
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        // Zero or negative target values need no element. Example: a target of 5
                        // with no element in its context yields one result.
                        if (ValueConverter.ToDouble(objNodes[i].InnerText) > 0d)
                        {
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strElementId, GetContextRef(objNodes[i])), lookupNamespaces);
                            strOccurrence = GetOccurrence(objRow, objNodes[i]);
                            if (objParentNodes.Count == 0)
                            {
                                results = AddResult(strElementId, ResourceStrings.ckz(-733976013) + strTargetElement + ResourceStrings.ckz(-733975983) + GetContextRef(objNodes[i]), 7, strOccurrence, string.Empty, DocumentBase.RuleKind.ElementMandatory_IfCorrespondingElementNotZero, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                    }
                    continue;
                }

                // Only the element's first node in the current period context matters. When its
                // value is above zero, some target tuple must hold a child in the current instant
                // or current duration context.
                if (strRule == ResourceStrings.ckz(-733973415))
                {
                    string strChildContext = string.Empty;
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    // objNodes is reselected with a context filter, so nodes of the element in
                    // other periods are ignored.
                    objNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strElementId, strPeriodContext), lookupNamespaces);
                    objParentNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strTargetElement, lookupNamespaces);
                    // No node in that context, or a first node whose value is not above zero, ends
                    // the rule without a result.
                    if (objNodes.Count <= 0 || !(ValueConverter.ToDouble(objNodes[0].InnerText) > 0d))
                    {
                        continue;
                    }
                    strOccurrence = GetOccurrence(objRow, objNodes[0]);
                    if (objParentNodes.Count == 0)
                    {
                        AddResult(strElementId, ResourceStrings.ckz(-733975913) + strTargetElement + ResourceStrings.ckz(-733975865) + strPeriodContext, 8, strOccurrence, string.Empty, DocumentBase.RuleKind.GreaterthanZeroCurrentPeriod_OneTupleShouldbePresent, strPeriodContext, new string[0]);
                        continue;
                    }
                    bool isTupleFound = false;
                    // The search stops at the first child found in either current context.
                    // Children of every target node in the document are examined, not only target
                    // nodes tied to the element.
                    for (int i = 0; i < objParentNodes.Count; i++)
                    {
                        if (objParentNodes[i].ChildNodes.Count > 0)
                        {
                            for (int j = 0; j < objParentNodes[i].ChildNodes.Count; j++)
                            {
                                strChildContext = GetContextRef(objParentNodes[i].ChildNodes[j]);
                                if (strChildContext == currentInstant.GetId() || strChildContext == currentDuration.GetId())
                                {
                                    isTupleFound = true;
                                    break;
                                }
                            }
                        }
                        if (isTupleFound)
                        {
                            break;
                        }
                    }
                    if (isTupleFound)
                    {
                        continue;
                    }
                    AddResult(strElementId, ResourceStrings.ckz(-733975913) + strTargetElement + ResourceStrings.ckz(-733975865) + strPeriodContext + ResourceStrings.ckz(-733921486), 8, strOccurrence, string.Empty, DocumentBase.RuleKind.GreaterthanZeroCurrentPeriod_OneTupleShouldbePresent, strPeriodContext, new string[0]);
                    continue;
                }

                // For each tuple of the element that has children, the lower-cased child names are
                // gathered, and funValidateTupleDetails checks that every required target name is
                // among them.
                if (strRule == ResourceStrings.ckz(-733973348))
                {
                    string strChildContext = string.Empty;
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        if (objNodes[i].ChildNodes.Count <= 0)
                        {
                            continue;
                        }
                        // The context and attribute passed on end up as those of the last child,
                        // because each pass overwrites them.
                        string[] arrChildNames = new string[objNodes[i].ChildNodes.Count];
                        for (int j = 0; j < objNodes[i].ChildNodes.Count; j++)
                        {
                            XmlNode objChild = objNodes[i].ChildNodes[j];
                            strChildContext = GetContextRef(objChild);
                            strAttributeValue = GetNodeAttribute(objChild);
                            arrChildNames[j] = objChild.Name.ToLower();
                            // A child whose first child is an element rather than text is treated
                            // as a wrapper, and that inner element supplies the context and
                            // attribute.
                            if (objChild.ChildNodes.Count > 0 && objChild.ChildNodes[0].NodeType != XmlNodeType.Text)
                            {
                                strChildContext = GetContextRef(objChild.ChildNodes[0]);
                                strAttributeValue = GetNodeAttribute(objChild.ChildNodes[0]);
                            }
                        }
                        // One fixed element is checked only when a flag element below it, found
                        // anywhere in the document, holds a fixed value. funValidateTupleDetails
                        // runs once per matching flag node, so two matching flags give two checks
                        // of the same tuple.
                        if (strElementId == ResourceStrings.ckz(-733975838))
                        {
                            XmlNodeList objFlagNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strElementId + ResourceStrings.ckz(-733975236), lookupNamespaces);
                            if (objFlagNodes.Count > 0)
                            {
                                for (int k = 0; k < objFlagNodes.Count; k++)
                                {
                                    // Both sides are lower-cased before they are compared.
                                    if (ValueConverter.ToText(objFlagNodes[k].InnerText).ToLower() == ResourceStrings.ckz(-733975183).ToLower())
                                    {
                                        funValidateTupleDetails(strElementId, strTargetElement, arrChildNames, strChildContext, strAttributeValue);
                                    }
                                }
                            }
                        }
                        else
                        {
                            funValidateTupleDetails(strElementId, strTargetElement, arrChildNames, strChildContext, strAttributeValue);
                        }
                    }
                    continue;
                }

                // The element holds a start date and the target, in the same context, an end date;
                // the span between them may not exceed 18 months.
                if (strRule == ResourceStrings.ckz(-733973321))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        DateTime dtFrom = default(DateTime);
                        DateTime dtTo = default(DateTime);
                        if (DateTime.TryParse(objNodes[i].InnerText, out dtFrom))
                        {
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            if (objParentNodes.Count > 0)
                            {
                                strTargetAttributeValue = GetNodeAttribute(objParentNodes[0]);
                                if (DateTime.TryParse(objParentNodes[0].InnerText, out dtTo))
                                {
                                    // Months are counted inclusively from year and month only,
                                    // ignoring days. From month 1 of year Y to month 7 of year Y+1
                                    // gives |12*1 + 7 - 1| + 1 = 19, which is reported; month 1 to
                                    // month 6 of the next year gives 18 and passes. Math.Abs makes
                                    // the order of the two dates irrelevant.
                                    int intMonths = Math.Abs(12 * (dtTo.Year - dtFrom.Year) + dtTo.Month - dtFrom.Month) + 1;
                                    if (intMonths > 18)
                                    {
                                        results = AddResult(strElementId, ResourceStrings.ckz(-733975090) + strTargetElement + ResourceStrings.ckz(-733975522) + GetContextRef(objNodes[i]), 20, strOccurrence, strAttributeValue, DocumentBase.RuleKind.DateDifference_NotBeGreaterThan18Months, GetContextRef(objNodes[i]), new string[0]);
                                    }
                                }
                                else
                                {
                                    // An end date that does not parse is reported against the
                                    // target element, with the target's attribute and no
                                    // occurrence.
                                    results = AddResult(strTargetElement, ResourceStrings.ckz(-733975470) + GetContextRef(objNodes[i]), 20, string.Empty, strTargetAttributeValue, DocumentBase.RuleKind.ValidDate, GetContextRef(objNodes[i]), new string[0]);
                                }
                            }
                        }
                        else
                        {
                            // A start date that does not parse is reported against the element
                            // itself, and the target is not looked up in that case.
                            results = AddResult(strElementId, ResourceStrings.ckz(-733975470) + GetContextRef(objNodes[i]), 20, strOccurrence, strAttributeValue, DocumentBase.RuleKind.ValidDate, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Within each context, the target values found under element tuples must be
                // unique; funValidateUniqueInTuple reports the duplicates.
                if (strRule == ResourceStrings.ckz(-733973307))
                {
                    List<string> lstValues = new List<string>();
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    // Each distinct context is stored once, at the index of the node where it
                    // first appears; the other slots stay null.
                    string[] arrContexts = new string[objNodes.Count];
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        // Each node's first child is read, so every element node needs at least
                        // one child.
                        if (Array.IndexOf(arrContexts, GetContextRef(objNodes[i].ChildNodes[0])) == -1)
                        {
                            arrContexts[i] = GetContextRef(objNodes[i].ChildNodes[0]);
                        }
                    }
                    // The loop visits every slot, including the null ones. lstValues is cleared
                    // for each slot, so values from different contexts are never mixed.
                    for (int i = 0; i < arrContexts.GetLength(0); i++)
                    {
                        lstValues.Clear();
                        // The query joins the element and the target with a fixed connector, so
                        // the values gathered are those of the target under the element in the
                        // slot's context.
                        objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strElementId + ResourceStrings.ckz(-733877437) + strTargetElement, arrContexts[i]), lookupNamespaces);
                        if (objParentNodes.Count > 0)
                        {
                            for (int j = 0; j < objParentNodes.Count; j++)
                            {
                                lstValues.Add(ValueConverter.ToText(objParentNodes[j].InnerText));
                            }
                        }
                        if (lstValues.Count > 1)
                        {
                            // The arguments are passed target first. Inside
                            // funValidateUniqueInTuple the result is therefore recorded against
                            // the target, and the element id fills the parent part of the message
                            // and the occurrence.
                            funValidateUniqueInTuple(strTargetElement, strElementId, lstValues, arrContexts[i]);
                        }
                    }
                    continue;
                }

                // The target column holds a value here, not an element. When a node's text equals
                // it, ignoring case, a further element named in the second target column must
                // exist.
                if (strRule == ResourceStrings.ckz(-733973254))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        string strValue = objNodes[i].InnerText;
                        // Both sides are lower-cased, so a node reading "ABC" matches a target
                        // value "abc".
                        if (strValue.ToLower() == strTargetElement.ToLower())
                        {
                            // When the second target equals a fixed marker, the rule's parent
                            // element is required anywhere in the document, instead of a
                            // second-target fact in the node's context.
                            if (strSecondTargetElement == ResourceStrings.ckz(-733975409))
                            {
                                objParentNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strParentElement, lookupNamespaces);
                            }
                            else
                            {
                                objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973868), strSecondTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            }
                            if (objParentNodes.Count == 0)
                            {
                                results = AddResult(strElementId, ResourceStrings.ckz(-733975375) + strValue + ResourceStrings.ckz(-733975344) + strSecondTargetElement + ResourceStrings.ckz(-733975308) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 3, strOccurrence, strAttributeValue, DocumentBase.RuleKind.MandatoryElement_If_YesNo_InTarget, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                    }
                    continue;
                }

                // Each value must differ, ignoring case, from the first matching target value in
                // the same context. With a second target, the query joins it and the target as a
                // path.
                if (strRule == ResourceStrings.ckz(-733972733))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                        if (strSecondTargetElement != string.Empty)
                        {
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strSecondTargetElement + ResourceStrings.ckz(-733877437) + strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        }
                        else
                        {
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        }
                        // Only the first node returned is compared. Example: values "ABC" and
                        // "abc" count as equal and produce a result.
                        if (objParentNodes.Count > 0 && objNodes[i].InnerText.ToLower() == objParentNodes[0].InnerText.ToLower())
                        {
                            results = AddResult(strElementId, ResourceStrings.ckz(-733974768) + strTargetElement + ResourceStrings.ckz(-733974749) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733921486), 12, strOccurrence, strAttributeValue, DocumentBase.RuleKind.DifferentCIN_FromElement, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // When a node's text equals a fixed value ignoring case, the target must be
                // present. Tuple elements look among their siblings; other elements search the
                // document by context.
                if (strRule == ResourceStrings.ckz(-733972702))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        // Any other text ends the check for that node before its occurrence is
                        // computed.
                        if (objNodes[i].InnerText.ToLower() != ResourceStrings.ckz(-733974712))
                        {
                            continue;
                        }
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        bool isTupleElement = ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]);
                        if (isTupleElement)
                        {
                            objParentNodes = objNodes[i].ParentNode.SelectNodes(strTargetElement, lookupNamespaces);
                        }
                        else
                        {
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973868), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                        }
                        // One fixed element id accepts either the target or the second target, and
                        // is reported only when both are absent. For every other element the
                        // second target is not used.
                        if (strElementId == ResourceStrings.ckz(-733974660))
                        {
                            XmlNodeList objSecondNodes = null;
                            if (isTupleElement)
                            {
                                objSecondNodes = objNodes[i].ParentNode.SelectNodes(strSecondTargetElement, lookupNamespaces);
                            }
                            else
                            {
                                objSecondNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973868), strSecondTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            }
                            if (objParentNodes.Count == 0 && objSecondNodes.Count == 0)
                            {
                                results = AddResult(strElementId, ResourceStrings.ckz(-733974606) + strTargetElement + ResourceStrings.ckz(-733974540) + strSecondTargetElement + ResourceStrings.ckz(-733975308) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733976485), 3, strOccurrence, strAttributeValue, DocumentBase.RuleKind.Country_MandatoryElement, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                        else if (objParentNodes.Count == 0)
                        {
                            // This result is recorded against the target, not the element, and
                            // carries no occurrence or attribute.
                            results = AddResult(strTargetElement, ResourceStrings.ckz(-733976013) + strElementId + ResourceStrings.ckz(-733974553) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733976485), 3, string.Empty, string.Empty, DocumentBase.RuleKind.Country_MandatoryElement, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Each value must equal one fixed string, ignoring case. Each node that differs
                // yields one result without an occurrence.
                if (strRule == ResourceStrings.ckz(-733972671))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        if (objNodes[i].InnerText.ToLower() != ResourceStrings.ckz(-733983817).ToLower())
                        {
                            results = AddResult(strElementId, ResourceStrings.ckz(-733975001) + GetContextRef(objNodes[i]), 1, string.Empty, strAttributeValue, DocumentBase.RuleKind.Only_Commercial, GetContextRef(objNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Runs only for one fixed element and one fixed nature value. Share values of the
                // enumerated elements are totalled per current context, and each total must be
                // exactly 1.
                if (strRule == ResourceStrings.ckz(-733972609))
                {
                    decimal decValue = 0m;
                    bool hasValue = false;
                    if (strNatureOfReports.ToLower() != ResourceStrings.ckz(-733972788) || strElementId != ResourceStrings.ckz(-733974889))
                    {
                        continue;
                    }
                    // Totals are kept per context id. Only the current instant and current
                    // duration contexts contribute, so non-zero values in other periods are
                    // neither summed nor reported.
                    Dictionary<string, decimal> dicTotals = new Dictionary<string, decimal>();
                    ArrayList lstNames = ReferenceData.GetEnumeratedNames();
                    if (lstNames.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < lstNames.Count; i++)
                    {
                        objParentNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + lstNames[i], lookupNamespaces);
                        if (objParentNodes.Count <= 0)
                        {
                            continue;
                        }
                        for (int j = 0; j < objParentNodes.Count; j++)
                        {
                            strAttributeValue = GetNodeAttribute(objParentNodes[j]);
                            strNodeContext = GetContextRef(objParentNodes[j]);
                            // A share equal to zero, which is also what ToDecimal yields for text it
                            // cannot read, is reported and left out of the totals.
                            if (ValueConverter.ToDecimal(objParentNodes[j].InnerText) == 0m)
                            {
                                results = AddResult(ValueConverter.ToText(lstNames[i]), ResourceStrings.ckz(-733974876) + strNodeContext, 15, string.Empty, strAttributeValue, DocumentBase.RuleKind.NumericValue, strNodeContext, new string[0]);
                            }
                            else if (strNodeContext == currentInstant.GetId() || strNodeContext == currentDuration.GetId())
                            {
                                // A context's entry is created before parsing. A context whose
                                // non-zero values all fail decimal.TryParse therefore keeps a
                                // total of 0, and is reported at the end if another context
                                // supplied a value.
                                if (!dicTotals.ContainsKey(strNodeContext))
                                {
                                    dicTotals[strNodeContext] = 0m;
                                }
                                // decimal.TryParse uses the current culture, so the accepted
                                // decimal separator follows the machine's settings.
                                if (decimal.TryParse(objParentNodes[j].InnerText, out decValue))
                                {
                                    dicTotals[strNodeContext] = dicTotals[strNodeContext] + decValue;
                                    hasValue = true;
                                }
                                else
                                {
                                    results = AddResult(ValueConverter.ToText(lstNames[i]), ResourceStrings.ckz(-733978347) + strNodeContext, 15, string.Empty, strAttributeValue, DocumentBase.RuleKind.NumericValue, strNodeContext, new string[0]);
                                }
                            }
                        }
                    }
                    // Example: shares 0.4 and 0.6 in the current duration total 1 and pass, while
                    // 0.4 and 0.5 total 0.9 and add one result naming that context. The comparison
                    // is exact decimal equality.
                    if (hasValue)
                    {
                        foreach (KeyValuePair<string, decimal> objTotal in dicTotals)
                        {
                            if (objTotal.Value != 1m)
                            {
                                results = AddResult(strElementId, ResourceStrings.ckz(-733978281) + objTotal.Key, 15, string.Empty, string.Empty, DocumentBase.RuleKind.Total_100_Percent, string.Empty, new string[0]);
                            }
                        }
                        continue;
                    }
                    // Reached when no share parsed in either current context, including when no
                    // enumerated element is present in the document.
                    results = AddResult(strElementId, ResourceStrings.ckz(-733978213), 15, string.Empty, string.Empty, DocumentBase.RuleKind.MandatoryAtLeastOneElement, string.Empty, new string[0]);
                    continue;
                }

                // Only nodes with a value above zero are checked, and only against the first
                // target and second-target siblings in the same tuple.
                if (strRule == ResourceStrings.ckz(-733972631))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        // Example: siblings of 5 and 20 with a value of 100 pass, while a value of
                        // 90 is reported. A missing sibling on either side skips the check.
                        if (ValueConverter.ToDecimal(objNodes[i].InnerText) > 0m)
                        {
                            strNodeContext = GetContextRef(objNodes[i]);
                            strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                            strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                            objParentNodes = objNodes[i].ParentNode.SelectNodes(strTargetElement, lookupNamespaces);
                            XmlNodeList objSecondNodes = objNodes[i].ParentNode.SelectNodes(strSecondTargetElement, lookupNamespaces);
                            // The value must equal target times second target within the same
                            // tuple; text that is not numeric counts as 0 on either side.
                            if (objParentNodes.Count > 0 && objSecondNodes.Count > 0 && ValueConverter.ToDecimal(objParentNodes[0].InnerText) * ValueConverter.ToDecimal(objSecondNodes[0].InnerText) != ValueConverter.ToDecimal(objNodes[i].InnerText))
                            {
                                results = AddResult(strElementId, ResourceStrings.ckz(-733978116) + strTargetElement + ResourceStrings.ckz(-733978572) + strSecondTargetElement + ResourceStrings.ckz(-733978567) + strNodeContext + ResourceStrings.ckz(-733921486), 14, strOccurrence, strAttributeValue, DocumentBase.RuleKind.Product, strNodeContext, new string[0]);
                            }
                        }
                    }
                    continue;
                }

                // The target column lists at least three date elements. The value must not be
                // earlier than the latest of their dates in the same context.
                if (strRule == ResourceStrings.ckz(-733972577))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    string[] arrDateElements = strTargetElement.Split(',');
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        strAttributeValue = GetNodeAttribute(objNodes[i]);
                        strOccurrence = GetOccurrence(objRow, objNodes[i]);
                        strNodeContext = GetContextRef(objNodes[i]);
                        string strDates = null;
                        XmlNodeList objFirstNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), arrDateElements[0], strNodeContext), lookupNamespaces);
                        XmlNodeList objSecondNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), arrDateElements[1], strNodeContext), lookupNamespaces);
                        XmlNodeList objThirdNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), arrDateElements[2], strNodeContext), lookupNamespaces);
                        // The second listed element contributes only its first node, while the
                        // first and third contribute all their nodes. Each date is formatted with
                        // a fixed pattern and followed by a fixed separator.
                        if (objSecondNodes.Count > 0)
                        {
                            strDates = strDates + ValueConverter.ToDate(objSecondNodes[0].InnerText).ToString(ResourceStrings.ckz(-733973600)) + ResourceStrings.ckz(-733874617);
                        }
                        for (int j = 0; j < objFirstNodes.Count; j++)
                        {
                            strDates = strDates + ValueConverter.ToDate(objFirstNodes[j].InnerText).ToString(ResourceStrings.ckz(-733973600)) + ResourceStrings.ckz(-733874617);
                        }
                        for (int j = 0; j < objThirdNodes.Count; j++)
                        {
                            strDates = strDates + ValueConverter.ToDate(objThirdNodes[j].InnerText).ToString(ResourceStrings.ckz(-733973600)) + ResourceStrings.ckz(-733874617);
                        }
                        // strDates stays null when none of the three elements occurs in the
                        // context, and then the node is not checked.
                        if (strDates != null)
                        {
                            // Example: for three dates ranked earliest, middle and latest,
                            // dtLatest is the latest. A value one day before it is reported; a
                            // value equal to it passes.
                            DateTime dtLatest = ParseLatestDate(strDates);
                            DateTime dtValue = default(DateTime);
                            if (DateTime.TryParse(objNodes[i].InnerText, out dtValue) && dtValue < dtLatest)
                            {
                                AddResult(strElementId, ResourceStrings.ckz(-733978544) + arrDateElements[0] + ResourceStrings.ckz(-733914843) + arrDateElements[1] + ResourceStrings.ckz(-733914843) + arrDateElements[2] + ResourceStrings.ckz(-733978481) + strNodeContext + ResourceStrings.ckz(-733921486), 18, strOccurrence, strAttributeValue, DocumentBase.RuleKind.ValidateAgainset_MaxDate, strNodeContext, new string[0]);
                            }
                        }
                    }
                    continue;
                }

                if (strRule == ResourceStrings.ckz(-733972546))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    // The four fixed strings are a type value and three message parts; the next
                    // rule makes the same call with a different four.
                    funValidateTypedSummation(strElementId, strParentElement, strTargetElement, strSecondTargetElement, objNodes, objRow, ResourceStrings.ckz(-733978457), ResourceStrings.ckz(-733978412), ResourceStrings.ckz(-733978419), ResourceStrings.ckz(-733978370));
                    continue;
                }

                if (strRule == ResourceStrings.ckz(-733972567))
                {
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    funValidateTypedSummation(strElementId, strParentElement, strTargetElement, strSecondTargetElement, objNodes, objRow, ResourceStrings.ckz(-733977677), ResourceStrings.ckz(-733977684), ResourceStrings.ckz(-733977662), ResourceStrings.ckz(-733977610));
                    continue;
                }

                // The second target column must list at least six element names, used in pairs.
                // For each context, element values under the parent are bucketed into three totals
                // by their sibling type text, and each positive total must equal the sum of its
                // pair.
                if (strRule == ResourceStrings.ckz(-733972544))
                {
                    string strContexts = string.Empty;
                    decimal decFirstType = 0m;
                    decimal decSecondType = 0m;
                    decimal decThirdType = 0m;
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    string[] arrSumElements = strSecondTargetElement.Split(',');
                    if (objNodes.Count <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < objNodes.Count; i++)
                    {
                        // Each context id is collected once.
                        if (Array.IndexOf(strContexts.Split(','), GetContextRef(objNodes[i])) < 0)
                        {
                            strContexts = strContexts + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733874617);
                        }
                    }
                    string[] arrContexts = strContexts.Trim(',').Split(',');
                    if (arrContexts.GetLength(0) <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < arrContexts.GetLength(0); i++)
                    {
                        // Values are selected as the element under the parent in this context,
                        // joined by the fixed connector. The three buckets restart at zero for
                        // each context.
                        objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strParentElement + ResourceStrings.ckz(-733877437) + strElementId, arrContexts[i]), lookupNamespaces);
                        decFirstType = 0m;
                        decSecondType = 0m;
                        decThirdType = 0m;
                        if (objParentNodes.Count <= 0)
                        {
                            continue;
                        }
                        for (int j = 0; j < objParentNodes.Count; j++)
                        {
                            // The type element is looked up as a sibling of each value node, and
                            // only its first node is compared. A value whose tuple has no type
                            // element falls into no bucket.
                            XmlNodeList objTypeNodes = objParentNodes[j].ParentNode.SelectNodes(strTargetElement, lookupNamespaces);
                            if (objTypeNodes.Count > 0)
                            {
                                if (ValueConverter.ToText(objTypeNodes[0].InnerText).ToLower() == ResourceStrings.ckz(-733978103))
                                {
                                    decFirstType += ValueConverter.ToDecimal(objParentNodes[j].InnerText);
                                }
                                if (ValueConverter.ToText(objTypeNodes[0].InnerText).ToLower() == ResourceStrings.ckz(-733978028))
                                {
                                    decSecondType += ValueConverter.ToDecimal(objParentNodes[j].InnerText);
                                }
                                if (ValueConverter.ToText(objTypeNodes[0].InnerText).ToLower() == ResourceStrings.ckz(-733978000))
                                {
                                    decThirdType += ValueConverter.ToDecimal(objParentNodes[j].InnerText);
                                }
                            }
                        }
                        // Example: in one context, values 30 and 70 with the first type give
                        // decFirstType 100. The first pair's facts there must then total 100, such
                        // as 60 and 40, or one result is added.
                        if (decFirstType > 0m)
                        {
                            funValidatePairSum(strElementId, strParentElement, arrSumElements[0], arrSumElements[1], arrContexts[i], decFirstType, ResourceStrings.ckz(-733977937));
                        }
                        if (decSecondType > 0m)
                        {
                            funValidatePairSum(strElementId, strParentElement, arrSumElements[2], arrSumElements[3], arrContexts[i], decSecondType, ResourceStrings.ckz(-733977338));
                        }
                        if (decThirdType > 0m)
                        {
                            funValidatePairSum(strElementId, strParentElement, arrSumElements[4], arrSumElements[5], arrContexts[i], decThirdType, ResourceStrings.ckz(-733977218));
                        }
                    }
                    continue;
                }

                // For each of three type values, this passes funValidateTypedDependency the nodes
                // of the pair's first element, or of its second element when the first is absent.
                if (strRule == ResourceStrings.ckz(-733972481))
                {
                    string strMismatchContext = string.Empty;
                    int intMismatchCount = 0;
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    // The second target column must list at least six names, paired as 0 and 1, 2
                    // and 3, 4 and 5, to match the three type values below.
                    string[] arrPairs = strSecondTargetElement.Split(',');
                    string[] arrTypeValues = new string[] { ResourceStrings.ckz(-733978103), ResourceStrings.ckz(-733978028), ResourceStrings.ckz(-733978000) };
                    // p walks the three pairs: names 2p and 2p+1 go with type value p.
                    for (int p = 0; p < 3; p++)
                    {
                        objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + arrPairs[2 * p], lookupNamespaces);
                        if (objNodes.Count <= 0)
                        {
                            objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + arrPairs[2 * p + 1], lookupNamespaces);
                        }
                        if (objNodes.Count > 0)
                        {
                            // intMismatchCount and strMismatchContext are shared by reference
                            // across the three calls. funValidateTypedDependency resets them only
                            // when it finds a tuple with type nodes.
                            funValidateTypedDependency(strElementId, strParentElement, objNodes, arrPairs[2 * p], arrPairs[2 * p + 1], arrTypeValues[p], ref intMismatchCount, ref strMismatchContext);
                        }
                    }
                    continue;
                }

                // Only type-0 documents with a primary-table structure take part. Element and
                // target must report equal values in every context where either appears.
                if (strRule == ResourceStrings.ckz(-733972497))
                {
                    if (!objValidationTables.IsPrimaryStructure(strStructure) || ValueConverter.ToInt(strDocumentType) != 0)
                    {
                        continue;
                    }
                    // These are the same two structure and instance-type pairs that
                    // IsSkippedForInstanceType tests, written out here.
                    if (strStructure.ToLower() == ResourceStrings.ckz(-733904264).ToLower())
                    {
                        if (strInstanceType.ToLower() == ResourceStrings.ckz(-733905886).ToLower())
                        {
                            continue;
                        }
                    }
                    else if (strStructure.ToLower() == ResourceStrings.ckz(-733904215).ToLower() && strInstanceType.ToLower() == ResourceStrings.ckz(-733905431).ToLower())
                    {
                        continue;
                    }
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    XmlNodeList objTargetNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strTargetElement, lookupNamespaces);
                    // Nothing is checked when neither the element nor the target occurs.
                    if (objNodes.Count <= 0 && objTargetNodes.Count <= 0)
                    {
                        continue;
                    }
                    // When the element is present, the comparison runs from its side and results
                    // are recorded against the target. Only when it is absent does the target side
                    // run, recording against the element. A missing counterpart in a context is
                    // reported the same way as a mismatch.
                    if (objNodes.Count > 0)
                    {
                        for (int i = 0; i < objNodes.Count; i++)
                        {
                            XmlNodeList objMatchNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            if (objMatchNodes.Count > 0)
                            {
                                strAttributeValue = GetNodeAttribute(objMatchNodes[0]);
                                if (ValueConverter.ToDecimal(objNodes[i].InnerText) != ValueConverter.ToDecimal(objMatchNodes[0].InnerText))
                                {
                                    AddResult(strTargetElement, ResourceStrings.ckz(-733976830) + strElementId + ResourceStrings.ckz(-733978567) + GetContextRef(objNodes[i]), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.CompareTotalOfElements, GetContextRef(objNodes[i]), new string[0]);
                                }
                            }
                            else
                            {
                                AddResult(strTargetElement, ResourceStrings.ckz(-733976830) + strElementId + ResourceStrings.ckz(-733978567) + GetContextRef(objNodes[i]), 18, string.Empty, string.Empty, DocumentBase.RuleKind.CompareTotalOfElements, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                        continue;
                    }
                    for (int i = 0; i < objTargetNodes.Count; i++)
                    {
                        XmlNodeList objMatchNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strElementId, GetContextRef(objTargetNodes[i])), lookupNamespaces);
                        if (objMatchNodes.Count > 0)
                        {
                            strAttributeValue = GetNodeAttribute(objMatchNodes[0]);
                            if (ValueConverter.ToDecimal(objTargetNodes[i].InnerText) != ValueConverter.ToDecimal(objMatchNodes[0].InnerText))
                            {
                                AddResult(strElementId, ResourceStrings.ckz(-733976756) + strTargetElement + ResourceStrings.ckz(-733978481) + GetContextRef(objTargetNodes[i]), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.CompareTotalOfElements, GetContextRef(objTargetNodes[i]), new string[0]);
                            }
                        }
                        else
                        {
                            AddResult(strElementId, ResourceStrings.ckz(-733976756) + strTargetElement + ResourceStrings.ckz(-733978481) + GetContextRef(objTargetNodes[i]), 18, string.Empty, string.Empty, DocumentBase.RuleKind.CompareTotalOfElements, GetContextRef(objTargetNodes[i]), new string[0]);
                        }
                    }
                    continue;
                }

                // Type-1 documents only: each positive element value must equal target plus second
                // target in its context.
                if (strRule == ResourceStrings.ckz(-733972980))
                {
                    decimal decValue = 0m;
                    strTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733972778)]);
                    strSecondTargetElement = ValueConverter.ToText(dtRules.Rows[num][ResourceStrings.ckz(-733975407)]);
                    if (ValueConverter.ToInt(strDocumentType) != 1)
                    {
                        continue;
                    }
                    if (objNodes.Count > 0)
                    {
                        for (int i = 0; i < objNodes.Count; i++)
                        {
                            decValue = ValueConverter.ToDecimal(objNodes[i].InnerText);
                            if (decValue <= 0m)
                            {
                                continue;
                            }
                            strAttributeValue = GetNodeAttribute(objNodes[i]);
                            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            XmlNodeList objSecondNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strSecondTargetElement, GetContextRef(objNodes[i])), lookupNamespaces);
                            if (objParentNodes.Count > 0 && objSecondNodes.Count > 0)
                            {
                                // Example: an element of 100 with a target of 60 and a second
                                // target of 40 passes; a second target of 30 adds a Summation
                                // result.
                                if (ValueConverter.ToDecimal(objParentNodes[0].InnerText) + ValueConverter.ToDecimal(objSecondNodes[0].InnerText) != decValue)
                                {
                                    AddResult(strElementId, ResourceStrings.ckz(-733976689) + strTargetElement + ResourceStrings.ckz(-733977935) + strSecondTargetElement + ResourceStrings.ckz(-733978481) + GetContextRef(objNodes[i]), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.Summation, GetContextRef(objNodes[i]), new string[0]);
                                }
                            }
                            else
                            {
                                // If either addend is missing in that context, the node is
                                // reported under the NonNegativeAndLessThanElement kind, with its
                                // own message.
                                AddResult(strElementId, ResourceStrings.ckz(-733976636) + strTargetElement + ResourceStrings.ckz(-733977935) + strSecondTargetElement + ResourceStrings.ckz(-733977087) + GetContextRef(objNodes[i]), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.NonNegativeAndLessThanElement, GetContextRef(objNodes[i]), new string[0]);
                            }
                        }
                    }
                    else
                    {
                        // With no element nodes at all, positive target values are reported
                        // against the target. The second target is examined only when the target
                        // is entirely absent.
                        objParentNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strTargetElement, lookupNamespaces);
                        if (objParentNodes.Count > 0)
                        {
                            for (int i = 0; i < objParentNodes.Count; i++)
                            {
                                strAttributeValue = GetNodeAttribute(objParentNodes[i]);
                                if (ValueConverter.ToDecimal(objParentNodes[i].InnerText) > 0m && objNodes.Count == 0)
                                {
                                    AddResult(strTargetElement, ResourceStrings.ckz(-733977003) + strElementId + ResourceStrings.ckz(-733976963) + strSecondTargetElement + ResourceStrings.ckz(-733976989) + GetContextRef(objParentNodes[i]) + ResourceStrings.ckz(-733921486), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.NonNegativeAndLessThanElement, GetContextRef(objParentNodes[i]), new string[0]);
                                }
                            }
                        }
                        else
                        {
                            // Positive second-target values are reported against the second
                            // target, with a message naming the element and the target.
                            XmlNodeList objSecondNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strSecondTargetElement, lookupNamespaces);
                            for (int i = 0; i < objSecondNodes.Count; i++)
                            {
                                strAttributeValue = GetNodeAttribute(objSecondNodes[i]);
                                if (ValueConverter.ToDecimal(objSecondNodes[i].InnerText) > 0m && objNodes.Count == 0)
                                {
                                    AddResult(strSecondTargetElement, ResourceStrings.ckz(-733977003) + strElementId + ResourceStrings.ckz(-733976963) + strTargetElement + ResourceStrings.ckz(-733976989) + GetContextRef(objSecondNodes[i]) + ResourceStrings.ckz(-733921486), 18, string.Empty, strAttributeValue, DocumentBase.RuleKind.NonNegativeAndLessThanElement, GetContextRef(objSecondNodes[i]), new string[0]);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Elements that must not appear in the consolidated or standalone document.
        string strScopeMessage = string.Empty;
        DataRow[] arrReportedRows = null;
        // Script-data rows matching a fixed filter. The name, structure, schema flag and period
        // kind are read through the same column names that the rule loop uses on schema rows.
        DataRow[] arrScopeRows = dtScriptData.Select(ResourceStrings.ckz(-733976949));
        if (arrScopeRows.Length > 0)
        {
            for (int d = 0; d < arrScopeRows.Length; d++)
            {
                // The same IsApplicable test as in the rule loop drops rows for structures outside
                // the current document type's table.
                if (!IsApplicable(objValidationTables, ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875166)])))
                {
                    continue;
                }
                if (ValueConverter.ToBool(arrScopeRows[d][ResourceStrings.ckz(-733874842)]))
                {
                    // Element names here use '_' and are turned back into ':' form for the query,
                    // the reverse of the key lookup in the rule loop.
                    objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973868) + ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]).Replace('_', ':'), lookupNamespaces);
                }
                else
                {
                    objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]).Replace('_', ':'), lookupNamespaces);
                }
                for (int i = 0; i < objNodes.Count; i++)
                {
                    // Period kind and expected context depend only on the row, so they come out
                    // the same for every node of it.
                    intPeriod = ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733874859)]).ToLower() == ResourceStrings.ckz(-733900477) ? 1 : 2;
                    strPeriodContext = intPeriod == 1 ? currentInstant.GetId() : currentDuration.GetId();
                    strParentOccurrence = GetOccurrence(arrScopeRows[d], objNodes[i]);
                    strNodeContext = GetContextRef(objNodes[i]);
                    strAttributeValue = GetNodeAttribute(objNodes[i]);
                    // IsAllowedInScope decides from the element, its structure and whether this
                    // node sits in the expected context; allowed nodes add nothing.
                    if (objValidationTables.IsAllowedInScope(ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]), ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875166)]), strNodeContext == strPeriodContext))
                    {
                        continue;
                    }
                    if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Consolidated).ToLower())
                    {
                        strScopeMessage = ResourceStrings.ckz(-733976881) + strNodeContext + ResourceStrings.ckz(-733921486);
                        // Before adding, results is searched for a row with the same element,
                        // message and occurrence, so a node that repeats an existing finding is
                        // not added twice.
                        arrReportedRows = results.Select(ResourceStrings.ckz(-733996752) + ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]) + ResourceStrings.ckz(-733996755) + strScopeMessage + ResourceStrings.ckz(-733996729) + strParentOccurrence + ResourceStrings.ckz(-733887272));
                        if (arrReportedRows.Length == 0)
                        {
                            AddResult(ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]), strScopeMessage, 2, strParentOccurrence, strAttributeValue, DocumentBase.RuleKind.NotInConsolidatedDocument, strNodeContext, new string[0]);
                        }
                    }
                    else if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Standalone).ToLower())
                    {
                        // For standalone reports the same test uses another message and the
                        // NotInPreviousYear kind. A nature matching neither name adds nothing
                        // here.
                        strScopeMessage = ResourceStrings.ckz(-733996699) + strNodeContext + ResourceStrings.ckz(-733921486);
                        arrReportedRows = results.Select(ResourceStrings.ckz(-733996752) + ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]) + ResourceStrings.ckz(-733996755) + strScopeMessage + ResourceStrings.ckz(-733996729) + strParentOccurrence + ResourceStrings.ckz(-733887272));
                        if (arrReportedRows.Length == 0)
                        {
                            AddResult(ValueConverter.ToText(arrScopeRows[d][ResourceStrings.ckz(-733875463)]), strScopeMessage, 2, strParentOccurrence, strAttributeValue, DocumentBase.RuleKind.NotInPreviousYear, strNodeContext, new string[0]);
                        }
                    }
                }
            }
        }

        // Elements reported for one year must also be reported for the other year.
        if (previousDuration != null)
        {
            // previousInstant is non-null here too, because CheckDocumentInformation builds it
            // whenever previousDuration exists. The rows come from a second fixed filter on script
            // data.
            DataRow[] arrPeriodRows = dtScriptData.Select(ResourceStrings.ckz(-733996620));
            bool hasCurrentDuration = false;
            bool hasCurrentInstant = false;
            bool hasPreviousDuration = false;
            bool hasPreviousInstant = false;
            for (int m = 0; m < arrPeriodRows.Length; m++)
            {
                string strPeriodElement = ValueConverter.ToText(arrPeriodRows[m][ResourceStrings.ckz(-733875463)]);
                string strPeriodStructure = ValueConverter.ToText(arrPeriodRows[m][ResourceStrings.ckz(-733875166)]);
                // A row is dropped when its name is empty, when IsAllowedInScope returns false
                // with the third argument false, or when the name's lower-case form is in
                // ReferenceData.ExcludedNames.
                if (strPeriodElement == string.Empty || !objValidationTables.IsAllowedInScope(strPeriodElement, strPeriodStructure, false) || ReferenceData.ExcludedNames.IndexOf(strPeriodElement.ToLower()) != -1)
                {
                    continue;
                }
                if (!IsApplicable(objValidationTables, strPeriodStructure))
                {
                    continue;
                }
                // Two fixed structures are never checked for period pairs.
                if (strPeriodStructure.ToLower() == ResourceStrings.ckz(-733904457).ToLower() || strPeriodStructure.ToLower() == ResourceStrings.ckz(-733904385).ToLower())
                {
                    continue;
                }
                // The query uses one fixed prefix for every row, unlike the scope pass, which
                // picks the prefix by the schema flag.
                XmlNodeList objPeriodNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973868) + strPeriodElement.Replace('_', ':'), lookupNamespaces);
                if (objPeriodNodes.Count == 0)
                {
                    continue;
                }
                hasCurrentDuration = false;
                hasCurrentInstant = false;
                hasPreviousDuration = false;
                hasPreviousInstant = false;
                // Each node can set the flag of every context id it matches. The occurrence and
                // attribute kept afterwards are those of the last node.
                for (int o = 0; o < objPeriodNodes.Count; o++)
                {
                    strParentOccurrence = GetOccurrence(arrPeriodRows[m], objPeriodNodes[o]);
                    strNodeContext = GetContextRef(objPeriodNodes[o]);
                    strAttributeValue = GetNodeAttribute(objPeriodNodes[o]);
                    if (strNodeContext == currentDuration.GetId())
                    {
                        hasCurrentDuration = true;
                    }
                    if (strNodeContext == currentInstant.GetId())
                    {
                        hasCurrentInstant = true;
                    }
                    if (strNodeContext == previousDuration.GetId())
                    {
                        hasPreviousDuration = true;
                    }
                    if (strNodeContext == previousInstant.GetId())
                    {
                        hasPreviousInstant = true;
                    }
                }
                // Example: an element found only in the current duration context gets one result
                // pointing at previousDuration; an element found in both gets none. Instant
                // contexts are paired the same way, independently.
                if (hasCurrentDuration && !hasPreviousDuration)
                {
                    funAddMissingPeriodRow(strPeriodElement, ResourceStrings.ckz(-733996596) + previousDuration.GetId() + ResourceStrings.ckz(-733921486), previousDuration.GetId(), strAttributeValue);
                }
                if (!hasCurrentDuration && hasPreviousDuration)
                {
                    funAddMissingPeriodRow(strPeriodElement, ResourceStrings.ckz(-733996993) + currentDuration.GetId() + ResourceStrings.ckz(-733921486), currentDuration.GetId(), strAttributeValue);
                }
                if (hasCurrentInstant && !hasPreviousInstant)
                {
                    funAddMissingPeriodRow(strPeriodElement, ResourceStrings.ckz(-733996596) + previousInstant.GetId() + ResourceStrings.ckz(-733921486), previousInstant.GetId(), strAttributeValue);
                }
                if (!hasCurrentInstant && hasPreviousInstant)
                {
                    funAddMissingPeriodRow(strPeriodElement, ResourceStrings.ckz(-733996993) + currentInstant.GetId() + ResourceStrings.ckz(-733921486), currentInstant.GetId(), strAttributeValue);
                }
            }
        }

        // Calculation checks: totals against the weighted sum of their children.
        int intGroupId = 0;
        int intMissingCount = 0;
        decimal decCalculated = 0m;
        string strChildren = string.Empty;
        string strCalcStructure = string.Empty;
        if (dtCalculation.Rows.Count > 0)
        {
            // The first filter selects the total rows, and ToTable copies them. The loop below
            // keeps changing RowFilter on this same view to list each group's children, so the
            // outer loop iterates over the copy.
            dtCalculation.DefaultView.RowFilter = ResourceStrings.ckz(-733996950);
            DataTable dtTotals = dtCalculation.DefaultView.ToTable();
            decimal decTotal = 0m;
            for (int x = 0; x < dtTotals.Rows.Count; x++)
            {
                // The group id links a total row to its children in dtCalculation.
                intGroupId = ValueConverter.ToInt(dtTotals.Rows[x][ResourceStrings.ckz(-733874427)]);
                strCalcStructure = ValueConverter.ToText(dtTotals.Rows[x][ResourceStrings.ckz(-733875166)]);
                // The two structures keyed by strCashFlowType are dropped with the same pairs that
                // the skip methods test.
                if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733902103).ToLower())
                {
                    if (strCashFlowType.ToLower() == ResourceStrings.ckz(-733905762).ToLower())
                    {
                        continue;
                    }
                }
                else if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733901385).ToLower() && strCashFlowType.ToLower() == ResourceStrings.ckz(-733905782).ToLower())
                {
                    continue;
                }
                // These filters mirror IsSkippedForInstanceType and IsSkippedForAlternateType. A
                // structure in neither table for the current type is still checked, because
                // IsApplicable is not called in this pass.
                if (objValidationTables.IsPrimaryStructure(strCalcStructure) && ValueConverter.ToInt(strDocumentType) == 0)
                {
                    if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733904264).ToLower())
                    {
                        if (strInstanceType.ToLower() == ResourceStrings.ckz(-733905886).ToLower())
                        {
                            continue;
                        }
                    }
                    else if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733904215).ToLower() && strInstanceType.ToLower() == ResourceStrings.ckz(-733905431).ToLower())
                    {
                        continue;
                    }
                }
                else if (objValidationTables.IsAlternateStructure(strCalcStructure) && ValueConverter.ToInt(strDocumentType) == 1)
                {
                    if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733939438).ToLower())
                    {
                        if (strAlternateInstanceType.ToLower() == ResourceStrings.ckz(-733905812).ToLower())
                        {
                            continue;
                        }
                    }
                    else if (strCalcStructure.ToLower() == ResourceStrings.ckz(-733939383).ToLower() && strAlternateInstanceType.ToLower() == ResourceStrings.ckz(-733905799).ToLower())
                    {
                        continue;
                    }
                }

                string strTotalElement = ValueConverter.ToText(dtTotals.Rows[x][ResourceStrings.ckz(-733874719)]);
                // Total element names use '_' and are converted to ':' for the query. Each node of
                // the total is checked in its own context.
                objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733973888) + strTotalElement.Replace('_', ':'), lookupNamespaces);
                for (int y = 0; y < objNodes.Count; y++)
                {
                    strAttributeValue = GetNodeAttribute(objNodes[y]);
                    decCalculated = 0m;
                    decTotal = ValueConverter.ToDecimal(objNodes[y].InnerText);
                    strNodeContext = GetContextRef(objNodes[y]);
                    // The view now lists the group's rows; the filter joins a fixed prefix and the
                    // numeric id.
                    dtCalculation.DefaultView.RowFilter = ResourceStrings.ckz(-733996887) + intGroupId;
                    strChildren = string.Empty;
                    if (dtCalculation.DefaultView.Count <= 0)
                    {
                        continue;
                    }
                    intMissingCount = 0;
                    for (int z = 0; z < dtCalculation.DefaultView.Count; z++)
                    {
                        string strChildElement = ValueConverter.ToText(dtCalculation.DefaultView[z][ResourceStrings.ckz(-733874719)]);
                        strChildren = strChildren + strChildElement + ResourceStrings.ckz(-733938543);
                        // Children are searched in the total's context with the four-part query
                        // builder and a different fixed separator, and every node found
                        // contributes.
                        objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strChildElement.Replace('_', ':'), ResourceStrings.ckz(-733996858), strNodeContext), lookupNamespaces);
                        if (objParentNodes.Count == 0)
                        {
                            intMissingCount++;
                        }
                        else
                        {
                            for (int a = 0; a < objParentNodes.Count; a++)
                            {
                                // Each child value is multiplied by the weight column of its
                                // calculation row. Example: a total of 150 with children 100 and
                                // 50, both weighted 1, passes; with the second weighted -1 the sum
                                // is 50 and one result is added.
                                decCalculated += ValueConverter.ToDecimal(objParentNodes[a].InnerText) * ValueConverter.ToDecimal(dtCalculation.DefaultView[z][ResourceStrings.ckz(-733875013)]);
                            }
                        }
                    }
                    // When no child occurs in that context, only a non-zero total is reported,
                    // with a message listing the expected children. A zero total with no children
                    // passes.
                    if (intMissingCount == dtCalculation.DefaultView.Count)
                    {
                        if (decTotal != 0m)
                        {
                            results = AddResult(strTotalElement, ResourceStrings.ckz(-733996802) + strTotalElement + ResourceStrings.ckz(-733996266) + strNodeContext + ResourceStrings.ckz(-733996228) + strChildren.Trim() + ResourceStrings.ckz(-733996222), 25, string.Empty, strAttributeValue, DocumentBase.RuleKind.Summation, strNodeContext, new string[0]);
                        }
                    }
                    else if (decCalculated != decTotal)
                    {
                        // Otherwise any difference, however small, is reported, since the decimals
                        // are compared exactly.
                        results = AddResult(strTotalElement, ResourceStrings.ckz(-733996185) + strNodeContext + ResourceStrings.ckz(-733921486), 25, string.Empty, strAttributeValue, DocumentBase.RuleKind.Summation, strNodeContext, new string[0]);
                    }
                }
            }
        }

        DataView dvResults = results.DefaultView;
        // Results are sorted, and every row of the sorted view is then given a serial number
        // starting at 1. The sorted copy is returned while results keeps its original order.
        dvResults.Sort = ResourceStrings.ckz(-733939852);
        for (int c = 0; c < dvResults.Count; c++)
        {
            dvResults[c][ResourceStrings.ckz(-733940503)] = c + 1;
        }
        return dvResults.ToTable();
    }

    /// <summary>
    /// Orders two strings by three slices: the four characters from index 6, then the two from
    /// index 3, then the two from index 0. Example: "12-34-5678" ranks after "99-99-5677", because
    /// "5678" is compared first and decides.
    /// </summary>
    private int Compare(string str1, string str2)
    {
        int result = string.Compare(str1, 6, str2, 6, 4);

        if (result == 0)
        {
            result = string.Compare(str1, 3, str2, 3, 2);
        }
        if (result == 0)
        {
            result = string.Compare(str1, 0, str2, 0, 2);
        }
        return result;
    }

    /// <summary>
    /// Returns the entry that Compare ranks highest among the comma-separated entries, starting
    /// from a fixed seed string, and parses it with a fixed exact format. The max-date rule is the
    /// caller shown here.
    /// </summary>
    public DateTime ParseLatestDate(object contextRef)
    {
        string stringDates = ValueConverter.ToText(contextRef);
        string[] elementValues;

        char[] trimMarks = new char[] { ',' };
        // Leading and trailing commas are trimmed, so a final separator does not produce an empty
        // entry.
        elementValues = stringDates.Trim(trimMarks).Split(trimMarks);
        string minString = ResourceStrings.ckz(-733996150), maxString = ResourceStrings.ckz(-733996101);
        foreach (var date in elementValues)
        {
            if (Compare(date, minString) < 0)
            {
                minString = date;
            }

            // An entry replaces the running maximum only when Compare ranks it strictly higher. If
            // no entry beats the seed, the seed itself is parsed and returned.
            if (Compare(date, maxString) > 0)
            {
                maxString = date;
            }
        }

        // ParseExact with a null provider uses the current culture; an entry not in the fixed
        // format throws FormatException.
        return DateTime.ParseExact(maxString, ResourceStrings.ckz(-733973600), null);
    }

    /// <summary>
    /// Tests each node's text against a regular-expression pattern and reports every value that
    /// does not match, together with its context.
    /// </summary>
    private void funValidatePAN(string strElementId, XmlNodeList objNodes, bool isDocNil)
    {
        string strOccurrence = string.Empty;
        string strPattern = ResourceStrings.ckz(-733996076);

        for (int index = 0; index < objNodes.Count; index++)
        {
            strAttribute = GetNodeAttribute(objNodes[index]);
            // With the flag set, the occurrence is the node's parent name in '_' form; otherwise
            // the results carry none.
            if (isDocNil)
            {
                strOccurrence = objNodes[index].ParentNode.Name.Replace(':', '_');
            }
            else
            {
                strOccurrence = string.Empty;
            }

            // Regex.IsMatch accepts a match anywhere in the text unless the pattern itself is
            // anchored.
            if (!Regex.IsMatch(ValueConverter.ToText(objNodes[index].InnerText), strPattern))
            {
                AddResult(strElementId, ResourceStrings.ckz(-733996041) + objNodes[index].InnerText + ResourceStrings.ckz(-733996037) + GetContextRef(objNodes[index]) + ResourceStrings.ckz(-733921486), 13, strOccurrence, strAttribute, DocumentBase.RuleKind.ValidPANNumber, GetContextRef(objNodes[index]), new string[0]);
            }
        }
    }

    /// <summary>
    /// A value above 100 or below 0 is out of range. ToDecimal-style parsing of text that is not numeric
    /// yields 0, which passes, so only numeric values outside the range are reported.
    /// </summary>
    private void funValidatePercent(string strElementId, XmlNodeList objNodes, bool isDocNil)
    {
        string strContextRef = string.Empty;

        for (int index = 0; index < objNodes.Count; index++)
        {
            strAttribute = GetNodeAttribute(objNodes[index]);
            strContextRef = GetContextRef(objNodes[index]);
            if (isDocNil)
            {
                // This writes the shared strParentOccurrence field rather than a local, so its
                // last value stays in the field after the loop.
                strParentOccurrence = objNodes[index].ParentNode.Name.Replace(':', '_');
            }
            else
            {
                strParentOccurrence = string.Empty;
            }

            // Example: 150 and -5 are reported, while 0 and 100 pass because both tests are
            // strict.
            if (ValueConverter.ToDouble(objNodes[index].InnerText) > 100d || ValueConverter.ToDouble(objNodes[index].InnerText) < 0d)
            {
                AddResult(strElementId, ResourceStrings.ckz(-733996492) + strContextRef, 5, strParentOccurrence, strAttribute, DocumentBase.RuleKind.Percent, strContextRef, new string[0]);
            }
        }
    }

    /// <summary>
    /// Compares every value with every other one and adds one result for each value that has a
    /// duplicate.
    /// </summary>
    private void funValidateUniqueInTuple(string strElementId, string strParentElement, List<string> lstValues, string strContextRef)
    {
        bool isDuplicate = false;
        string strDuplicateValue = string.Empty;

        if (lstValues.Count > 1)
        {
            for (int i = 0; i < lstValues.Count; i++)
            {
                isDuplicate = false;
                for (int j = 0; j < lstValues.Count; j++)
                {
                    // Example: values A, B, A give two results, one for each A, both naming A and
                    // the same context; B has no partner and adds nothing.
                    if (i != j && lstValues[i] == lstValues[j])
                    {
                        isDuplicate = true;
                        strDuplicateValue = lstValues[i];
                        break;
                    }
                }
                if (isDuplicate)
                {
                    results = AddResult(strElementId, ResourceStrings.ckz(-733996471) + strDuplicateValue + ResourceStrings.ckz(-733996442) + strParentElement + ResourceStrings.ckz(-733996390) + strContextRef + ResourceStrings.ckz(-733921486), 10, strParentElement.Replace(':', '_'), string.Empty, DocumentBase.RuleKind.ElementUnique_InTuples, strContextRef, new string[0]);
                }
            }
        }
    }

    /// <summary>
    /// Compares a comma-separated list of required names with the tuple's child names and, when any
    /// are missing, adds one result listing them all.
    /// </summary>
    private void funValidateTupleDetails(string strElementId, string strTargetElement, string[] arrChildNames, string strChildContext, string strAttributeValue)
    {
        string[] arrRequired = strTargetElement.Split(',');
        strMissingElements = string.Empty;
        for (int i = 0; i < arrRequired.Length; i++)
        {
            // Both sides are lower-cased, so the match ignores case. Names include any prefix, so
            // "ns:Item" does not match a child named "Item".
            if (Array.IndexOf(arrChildNames, arrRequired[i].ToLower()) == -1)
            {
                strMissingElements = strMissingElements + ValueConverter.ToText(arrRequired[i]) + ResourceStrings.ckz(-733938543);
            }
        }
        // Example: required "a:X,a:Y" against children "a:x" leaves "a:Y" plus a separator in the
        // list, and one result is added.
        if (strMissingElements.Trim() != string.Empty)
        {
            // The attribute column gets a fixed prefix in front of the value, and the result
            // carries no context id.
            results = AddResult(strElementId, ResourceStrings.ckz(-733975190) + strChildContext + ResourceStrings.ckz(-733975100) + strMissingElements.Trim(), 9, string.Empty, ResourceStrings.ckz(-733943407) + strAttributeValue, DocumentBase.RuleKind.AllDetailsOfTuple, string.Empty, new string[0]);
        }
    }

    /// <summary>
    /// For each element node, the target values under the parent in the same context are totalled
    /// when their sibling type text matches strTypeValue, and the element must equal that total.
    /// Positive element nodes with no such target at all are reported as a dependency.
    /// </summary>
    private void funValidateTypedSummation(string strElementId, string strParentElement, string strTargetElement, string strTypeElement, XmlNodeList objNodes, DataRow objRow, string strTypeValue, string strMessageStart, string strMessageValue, string strMessageTotal)
    {
        decimal decTotal = 0m;

        for (int i = 0; i < objNodes.Count; i++)
        {
            string strAttributeValue = GetNodeAttribute(objNodes[i]);
            string strOccurrence = GetOccurrence(objRow, objNodes[i]);
            string strContextRef = GetContextRef(objNodes[i]);
            // Target values are selected under the parent in the node's own context, joined by the
            // fixed connector.
            XmlNodeList objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strParentElement + ResourceStrings.ckz(-733877437) + strTargetElement, strContextRef), lookupNamespaces);
            if (objParentNodes.Count > 0)
            {
                decTotal = 0m;
                for (int j = 0; j < objParentNodes.Count; j++)
                {
                    XmlNodeList objTypeNodes = objParentNodes[j].ParentNode.SelectNodes(strTypeElement, lookupNamespaces);
                    // Only the first type node is read; its text is lower-cased and compared
                    // ordinally with strTypeValue as given.
                    if (objTypeNodes.Count > 0 && ValueConverter.ToText(objTypeNodes[0].InnerText).ToLower() == strTypeValue)
                    {
                        decTotal += ValueConverter.ToDecimal(objParentNodes[j].InnerText);
                    }
                }
                // A zero total is never checked. Example: an element of 100 with matching targets
                // of 40 and 50 gives 90 and one result quoting both figures.
                if (decTotal > 0m && ValueConverter.ToDecimal(objNodes[i].InnerText) != decTotal)
                {
                    AddResult(strElementId, strMessageStart + strElementId + strMessageValue + ValueConverter.ToDecimal(objNodes[i].InnerText) + strMessageTotal + decTotal + ResourceStrings.ckz(-733977803) + strParentElement + ResourceStrings.ckz(-733977817) + strContextRef + ResourceStrings.ckz(-733921486), 18, strOccurrence, strAttributeValue, DocumentBase.RuleKind.Summation, strContextRef, new string[0]);
                }
            }
            else if (ValueConverter.ToDecimal(objNodes[i].InnerText) > 0m)
            {
                // When there is no target in the context at all, the node is reported only if the
                // element itself is above zero.
                AddResult(strElementId, ResourceStrings.ckz(-733978412) + strElementId + ResourceStrings.ckz(-733977768) + strTargetElement + ResourceStrings.ckz(-733977751) + strContextRef + ResourceStrings.ckz(-733921486), 18, strOccurrence, strAttributeValue, DocumentBase.RuleKind.MandatoryDependency, strContextRef, new string[0]);
            }
        }
    }

    /// <summary>
    /// Sums every node of both elements in the given context and adds one Summation result when the
    /// sum differs from decExpected.
    /// </summary>
    private void funValidatePairSum(string strElementId, string strParentElement, string strFirstElement, string strSecondElement, string strContextRef, decimal decExpected, string strMessagePart)
    {
        XmlNodeList objFirstNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strFirstElement, strContextRef), lookupNamespaces);
        XmlNodeList objSecondNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strSecondElement, strContextRef), lookupNamespaces);
        decimal decSum = 0m;

        for (int i = 0; i < objFirstNodes.Count; i++)
        {
            decSum += ValueConverter.ToDecimal(objFirstNodes[i].InnerText);
        }
        for (int i = 0; i < objSecondNodes.Count; i++)
        {
            decSum += ValueConverter.ToDecimal(objSecondNodes[i].InnerText);
        }
        // Example: expected 100 with nodes of 60 and 30 gives 90 and a result. A missing element
        // simply adds nothing to the sum.
        if (decExpected != decSum)
        {
            AddResult(strElementId, ResourceStrings.ckz(-733977967) + strFirstElement + ResourceStrings.ckz(-733977935) + strSecondElement + strMessagePart + strParentElement + ResourceStrings.ckz(-733978481) + strContextRef + ResourceStrings.ckz(-733921486), 18, strParentElement.Replace(':', '_'), string.Empty, DocumentBase.RuleKind.Summation, string.Empty, new string[0]);
        }
    }

    /// <summary>
    /// Counts how many type nodes beside the parent elements differ from strTypeValue, and reports
    /// once when that count equals the number of parent nodes.
    /// </summary>
    private void funValidateTypedDependency(string strElementId, string strParentElement, XmlNodeList objNodes, string strFirstElement, string strSecondElement, string strTypeValue, ref int intMismatchCount, ref string strMismatchContext)
    {
        XmlNodeList objParentNodes = null;

        for (int i = 0; i < objNodes.Count; i++)
        {
            // The parent query uses the four-part builder with its own separator, in the context
            // of each passed node.
            objParentNodes = Instance.SelectNodes(BuildContextXPath(ResourceStrings.ckz(-733973888), strParentElement, ResourceStrings.ckz(-733977173), GetContextRef(objNodes[i])), lookupNamespaces);
            if (objParentNodes.Count > 0)
            {
                for (int j = 0; j < objParentNodes.Count; j++)
                {
                    XmlNodeList objTypeNodes = objParentNodes[j].ParentNode.SelectNodes(strElementId, lookupNamespaces);
                    if (objTypeNodes.Count > 0)
                    {
                        // The counters are reset for each parent whose tuple has type nodes, so
                        // after the loops they describe only the last such parent.
                        intMismatchCount = 0;
                        strMismatchContext = string.Empty;
                        for (int k = 0; k < objTypeNodes.Count; k++)
                        {
                            // Only mismatches are counted; strMismatchContext keeps the context of
                            // the last one.
                            if (objTypeNodes[k].InnerText.ToLower() != strTypeValue)
                            {
                                intMismatchCount++;
                                strMismatchContext = GetContextRef(objTypeNodes[k]);
                            }
                        }
                    }
                }
            }
            else if (ValueConverter.ToDecimal(objNodes[i].InnerText) > 0m)
            {
                AddResult(strElementId, ResourceStrings.ckz(-733977095) + strFirstElement + ResourceStrings.ckz(-733977111) + strSecondElement + ResourceStrings.ckz(-733977594) + strElementId + ResourceStrings.ckz(-733977554) + GetContextRef(objNodes[i]) + ResourceStrings.ckz(-733974225), 18, strParentElement.Replace(':', '_'), string.Empty, DocumentBase.RuleKind.MandatoryDependency, string.Empty, new string[0]);
            }
        }

        // objParentNodes here is the list for the last node processed. Example: one parent in that
        // context whose type text differs gives 1 == 1 and a result; a matching type leaves the
        // count at 0 and nothing is added.
        if (objParentNodes.Count == intMismatchCount && intMismatchCount != 0)
        {
            string strMessage = ResourceStrings.ckz(-733977487) + strFirstElement + ResourceStrings.ckz(-733974540) + strSecondElement + ResourceStrings.ckz(-733977504) + strElementId + ResourceStrings.ckz(-733977458) + strMismatchContext + ResourceStrings.ckz(-733921486);
            // The filter on element, message and occurrence keeps the same finding from being
            // added twice across the caller's three calls.
            DataRow[] arrRows = results.Select(ResourceStrings.ckz(-733977385) + strElementId.Replace(':', '_') + ResourceStrings.ckz(-733977394) + strMessage + ResourceStrings.ckz(-733977374) + strParentElement.Replace(':', '_') + ResourceStrings.ckz(-733886953));
            if (arrRows.Length == 0)
            {
                AddResult(strElementId, strMessage, 18, strParentElement.Replace(':', '_'), string.Empty, DocumentBase.RuleKind.MandatoryDependency, string.Empty, new string[0]);
            }
        }
    }

    /// <summary>
    /// Adds a missing-period result unless a row with the same element and message is already in
    /// results.
    /// </summary>
    private void funAddMissingPeriodRow(string strElementName, string strMessage, string strContextRef, string strAttributeValue)
    {
        DataRow[] arrRows = results.Select(ResourceStrings.ckz(-733996752) + strElementName + ResourceStrings.ckz(-733977394) + strMessage + ResourceStrings.ckz(-733887272));
        if (arrRows.Length == 0)
        {
            // strParentOccurrence is the shared field, holding the value the period pass last set.
            AddResult(strElementName, strMessage, 2, strParentOccurrence, strAttributeValue, DocumentBase.RuleKind.NotInPreviousYear, strContextRef, new string[0]);
        }
    }

    /// <summary>
    /// Creates missing instant contexts first, then reads the header facts into the fields. Returns
    /// true after recording one result when a needed fact or context is missing, and false when the
    /// rule pass may run.
    /// </summary>
    private bool CheckDocumentInformation()
    {
        XmlNodeList objNodes, objTypeNodes;
        string strContextKey = string.Empty;
        ReportContextBuilder objContext = new ReportContextBuilder();

        // When the current instant context is missing, one is built at date periodEnd and keyed by the
        // year pair it covers. A previous instant is built the same way at previousPeriodEnd when a previous
        // duration exists, in a ReportContextBuilder of its own.
        if (currentInstant == null)
        {
            strContextKey = string.Empty;
            objContext.SetPeriodKind(PeriodKind.Instant);
            objContext.SetInstant(periodEnd);
            string strPreviousYear = ValueConverter.ToText(periodEnd.Year - 1);
            // Example: for a periodEnd in year Y, the id is a fixed prefix, Y-1, a fixed separator
            // and Y. The same string is the key in contexts, so a lookup by id finds this builder.
            objContext.SetId(ResourceStrings.ckz(-733996360) + strPreviousYear + ResourceStrings.ckz(-733996371) + ValueConverter.ToText(periodEnd.Year));
            strContextKey = ResourceStrings.ckz(-733996360) + strPreviousYear + ResourceStrings.ckz(-733996371) + ValueConverter.ToText(periodEnd.Year);
            contexts[strContextKey] = objContext;
            currentInstant = objContext;
        }
        if (previousDuration != null && previousInstant == null)
        {
            strContextKey = string.Empty;
            objContext = new ReportContextBuilder();
            objContext.SetPeriodKind(PeriodKind.Instant);
            objContext.SetInstant(previousPeriodEnd);
            string strPreviousYear = ValueConverter.ToText(previousPeriodEnd.Year - 1);
            objContext.SetId(ResourceStrings.ckz(-733996360) + strPreviousYear + ResourceStrings.ckz(-733996371) + ValueConverter.ToText(previousPeriodEnd.Year));
            strContextKey = ResourceStrings.ckz(-733996360) + strPreviousYear + ResourceStrings.ckz(-733996371) + ValueConverter.ToText(previousPeriodEnd.Year);
            contexts[strContextKey] = objContext;
            previousInstant = objContext;
        }
        // No header fact can be located without a current duration, so this check comes first. The
        // message includes the period bounds, formatted with a fixed pattern.
        if (currentDuration == null)
        {
            AddResult(ResourceStrings.ckz(-733996335), ResourceStrings.ckz(-733996343) + periodStart.ToString(ResourceStrings.ckz(-733973600)) + ResourceStrings.ckz(-733973551) + periodEnd.ToString(ResourceStrings.ckz(-733973600)) + ResourceStrings.ckz(-733921486), 0, string.Empty, string.Empty, DocumentBase.RuleKind.NoContextFound, string.Empty, new string[0]);
            return true;
        }

        // Each header fact is looked up in the current duration context, through a query built
        // from a fixed prefix, the context id and a fixed closing string.
        objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733995745) + currentDuration.GetId() + ResourceStrings.ckz(-733970544), lookupNamespaces);
        if (objNodes.Count == 0)
        {
            AddResult(ResourceStrings.ckz(-733995691), ResourceStrings.ckz(-733995699), 0, string.Empty, string.Empty, DocumentBase.RuleKind.ContentOfReport, string.Empty, new string[0]);
            return true;
        }
        // The document type is taken from the first child's raw text and then replaced by a fixed
        // code, which ToInt later reads as type 0 or type 1.
        strDocumentType = objNodes[0].ChildNodes[0].Value;
        // The raw value is compared with one fixed string; any other value, including one that
        // differs only in case, takes the else branch.
        if (strDocumentType == ResourceStrings.ckz(-733980165))
        {
            strDocumentType = ResourceStrings.ckz(-733928504);
            // This branch needs both the instance-type fact and the cash-flow fact, and each
            // missing one ends the method with its own result.
            objTypeNodes = Instance.SelectNodes(ResourceStrings.ckz(-733995643) + currentDuration.GetId() + ResourceStrings.ckz(-733970544), lookupNamespaces);
            if (objTypeNodes.Count == 0)
            {
                AddResult(ResourceStrings.ckz(-733995554), ResourceStrings.ckz(-733995534), 0, string.Empty, string.Empty, DocumentBase.RuleKind.TypeOfInstanceDocument, string.Empty, new string[0]);
                return true;
            }
            // InnerText is read here, while the document-type and nature facts are read from their
            // first child's Value.
            strInstanceType = objTypeNodes[0].InnerText;
            objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733995983) + currentDuration.GetId() + ResourceStrings.ckz(-733970544), lookupNamespaces);
            if (objNodes.Count == 0)
            {
                AddResult(ResourceStrings.ckz(-733995913), ResourceStrings.ckz(-733995888), 0, string.Empty, string.Empty, DocumentBase.RuleKind.TypeOfCashFlowStatement, string.Empty, new string[0]);
                return true;
            }
            strCashFlowType = objNodes[0].InnerText;
        }
        else
        {
            // The other branch needs only the alternate instance-type fact; strCashFlowType and
            // strInstanceType keep whatever they held.
            strDocumentType = ResourceStrings.ckz(-733879097);
            objTypeNodes = Instance.SelectNodes(ResourceStrings.ckz(-733995812) + currentDuration.GetId() + ResourceStrings.ckz(-733970544), lookupNamespaces);
            if (objTypeNodes.Count == 0)
            {
                AddResult(ResourceStrings.ckz(-733995248), ResourceStrings.ckz(-733995210), 0, string.Empty, string.Empty, DocumentBase.RuleKind.TypeOfInstanceDocument, string.Empty, new string[0]);
                return true;
            }
            strAlternateInstanceType = objTypeNodes[0].InnerText;
        }

        // Both branches need the nature fact; without it the method stops with one result.
        objNodes = Instance.SelectNodes(ResourceStrings.ckz(-733995145) + currentDuration.GetId() + ResourceStrings.ckz(-733970544), lookupNamespaces);
        if (objNodes.Count == 0)
        {
            AddResult(ResourceStrings.ckz(-733995078), ResourceStrings.ckz(-733995055), 0, string.Empty, string.Empty, DocumentBase.RuleKind.NatureOfReport, string.Empty, new string[0]);
            return true;
        }
        strNatureOfReports = objNodes[0].ChildNodes[0].Value;
        // Sets the scope on tables. Unlike the local table set in BuildValidationTable, anything that
        // is not the standalone name counts as consolidated here.
        if (strNatureOfReports.ToLower() == ValueConverter.ToText(EntityScope.Standalone).ToLower())
        {
            tables.Scope = EntityScope.Standalone;
        }
        else
        {
            tables.Scope = EntityScope.Consolidated;
        }
        // false lets BuildValidationTable go on with base processing and the rule pass.
        return false;
    }

    /// <summary>
    /// Reads strDocumentType, which CheckDocumentInformation has set before BuildValidationTable
    /// reaches any caller of this method.
    /// </summary>
    private bool IsApplicable(ValidationTableSet objTables, string strStructure)
    {
        // A structure applies when it belongs to the table for the current document type, checked
        // with IsPrimaryStructure for type 0 and IsAlternateStructure for type 1.
        return (objTables.IsPrimaryStructure(strStructure) && ValueConverter.ToInt(strDocumentType) == 0) || (objTables.IsAlternateStructure(strStructure) && ValueConverter.ToInt(strDocumentType) == 1);
    }

    /// <summary>
    /// Tells whether a type-0 rule on this structure is dropped. Two structures depend on the
    /// instance-type value and two on the cash-flow value, each tested against one fixed string;
    /// any other structure is never skipped.
    /// </summary>
    private bool IsSkippedForInstanceType(string strStructure)
    {
        if (strStructure.ToLower() == ResourceStrings.ckz(-733904264).ToLower())
        {
            return strInstanceType.ToLower() == ResourceStrings.ckz(-733905886).ToLower();
        }
        if (strStructure.ToLower() == ResourceStrings.ckz(-733904215).ToLower())
        {
            return strInstanceType.ToLower() == ResourceStrings.ckz(-733905431).ToLower();
        }
        if (strStructure.ToLower() == ResourceStrings.ckz(-733902103).ToLower())
        {
            return strCashFlowType.ToLower() == ResourceStrings.ckz(-733905762).ToLower();
        }
        return strStructure.ToLower() == ResourceStrings.ckz(-733901385).ToLower() && strCashFlowType.ToLower() == ResourceStrings.ckz(-733905782).ToLower();
    }

    /// <summary>
    /// The type-1 counterpart: its first two structures are keyed by strAlternateInstanceType,
    /// while the two cash-flow cases are the same as in IsSkippedForInstanceType.
    /// </summary>
    private bool IsSkippedForAlternateType(string strStructure)
    {
        if (strStructure.ToLower() == ResourceStrings.ckz(-733939438).ToLower())
        {
            return strAlternateInstanceType.ToLower() == ResourceStrings.ckz(-733905812).ToLower();
        }
        if (strStructure.ToLower() == ResourceStrings.ckz(-733939383).ToLower())
        {
            return strAlternateInstanceType.ToLower() == ResourceStrings.ckz(-733905799).ToLower();
        }
        if (strStructure.ToLower() == ResourceStrings.ckz(-733902103).ToLower())
        {
            return strCashFlowType.ToLower() == ResourceStrings.ckz(-733905762).ToLower();
        }
        return strStructure.ToLower() == ResourceStrings.ckz(-733901385).ToLower() && strCashFlowType.ToLower() == ResourceStrings.ckz(-733905782).ToLower();
    }

    /// <summary>
    /// Example: with the schema flag set, a node whose parent is "ns:Group" yields "ns_Group";
    /// without the flag the occurrence is empty.
    /// </summary>
    private string GetOccurrence(DataRow objRow, XmlNode objNode)
    {
        if (ValueConverter.ToBool(objRow[ResourceStrings.ckz(-733874842)]))
        {
            return objNode.ParentNode.Name.Replace(':', '_');
        }
        return string.Empty;
    }

    /// <summary>
    /// Reads, through the inherited AttributeValue, the attribute that the class compares with
    /// context ids throughout.
    /// </summary>
    private string GetContextRef(XmlNode objNode)
    {
        return AttributeValue(objNode, ResourceStrings.ckz(-733972186));
    }

    /// <summary>
    /// Reads a second fixed attribute, which the results record in their attribute column.
    /// </summary>
    private string GetNodeAttribute(XmlNode objNode)
    {
        return AttributeValue(objNode, ResourceStrings.ckz(-733900544));
    }

    /// <summary>
    /// Uses a fixed default separator between element and context.
    /// </summary>
    private static string BuildContextXPath(string strPrefix, string strElement, string strContextRef)
    {
        return BuildContextXPath(strPrefix, strElement, ResourceStrings.ckz(-733976221), strContextRef);
    }

    /// <summary>
    /// Plain concatenation: prefix P, element "ns:Item", separator S, context "C1" and the closing
    /// string E give "Pns:ItemSC1E".
    /// </summary>
    private static string BuildContextXPath(string strPrefix, string strElement, string strSeparator, string strContextRef)
    {
        return strPrefix + strElement + strSeparator + strContextRef + ResourceStrings.ckz(-733970544);
    }
}
