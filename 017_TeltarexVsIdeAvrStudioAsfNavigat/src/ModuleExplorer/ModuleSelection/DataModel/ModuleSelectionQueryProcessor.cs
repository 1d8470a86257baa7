/*
 * Turns the current selection, a category and a search text into filter-expression strings for the
 * modules still available. A NOT IN clause excludes ids that are already selected, and a category
 * can narrow the result by module type. The search text becomes a LIKE pattern on the module name.
 * GetSearchFilterExpression builds on GetFilterExpressionForAvailableModules, and both rely on
 * GetModuleTypeFilterCriteria for the type clause and its AND.
 */
using System;
using System.Text;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel
{
    internal static class ModuleSelectionQueryProcessor
    {
        public static string GetFilterExpressionForAvailableModules(IDictionary<string, ModuleInfo> availableModules,
                                                                    IDictionary<string, ModuleInfo> selectedModules, string moduleTypeFilter)
        {
            // With nothing selected, only the type clause remains: "ModuleType = 'Driver'" for
            // Drivers, or an empty string for All. A null selectedModules throws here.
            if (selectedModules.Count == 0)
            {
                return GetModuleTypeFilterCriteria(selectedModules, moduleTypeFilter);
            }

            StringBuilder sbModuleIds = new StringBuilder();
            foreach (string id in selectedModules.Keys)
            {
                // Doubling single quotes keeps each id inside its literal, so ids {a, b'c} build
                // "'a', 'b''c', ".
                sbModuleIds.AppendFormat("'{0}'{1}", id.Replace("'", "''"), ", ");
            }

            string strModuleIds = sbModuleIds.ToString();
            // Trim drops the trailing space so the leftover comma is last and can be cut, giving
            // "'a', 'b''c'".
            strModuleIds = strModuleIds.Trim();

            if (strModuleIds.EndsWith(","))
            {
                int index = strModuleIds.LastIndexOf(",");
                strModuleIds = strModuleIds.Remove(index);
            }

            // With Drivers this yields "ModuleId NOT IN ('a', 'b''c') AND ModuleType = 'Driver'";
            // with no type clause, a trailing space remains.
            return string.Format("{0} NOT IN ({1}) {2}", ModuleSelectionQueryFields.ModuleIdField, strModuleIds, GetModuleTypeFilterCriteria(selectedModules, moduleTypeFilter));
        }

        public static string GetSearchFilterExpression(string searchCriteria, IDictionary<string, ModuleInfo> availableModules,
                                                        IDictionary<string, ModuleInfo> selectedModules, string moduleTypeFilter)
        {
            // get the default filter expression
            var filterExpr = GetFilterExpressionForAvailableModules(availableModules, selectedModules, moduleTypeFilter);
            var filterExprWithAnd = string.Empty;
            if (!string.IsNullOrEmpty(filterExpr))
            {
                filterExprWithAnd = string.Format(" AND {0}", filterExpr); //include this only if filter match is found 
            }

            // For the search "usart" with an empty base filter, the result after Trim is
            // "ModuleName LIKE '*usart*'". A null search text formats as '**'.
            return string.Format("{0} LIKE '*{1}*' {2}", ModuleSelectionQueryFields.ModuleNameField, EscapeLikeValue(searchCriteria), filterExprWithAnd).Trim();
        }

        static string EscapeLikeValue(string value)
        {
            if (value == null)
            {
                return value;
            }

            StringBuilder sbValue = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Wildcard and bracket characters are wrapped in brackets so they match
                    // literally, so 5% becomes 5[%]; quotes are doubled as in the id list.
                    case '*':
                    case '%':
                    case '[':
                    case ']':
                        sbValue.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        sbValue.Append("''");
                        break;
                    default:
                        sbValue.Append(c);
                        break;
                }
            }

            return sbValue.ToString();
        }

        static string GetModuleTypeFilterCriteria(IDictionary<string, ModuleInfo> selectedModules, string moduleTypeFilter)
        {
            string moduleType = null;

            switch (moduleTypeFilter)
            {
                case ModuleSelectionQueryFields.CategoryDrivers:
                    moduleType = ModuleSelectionQueryFields.ModuleTypeDriver;
                    break;
                case ModuleSelectionQueryFields.CategoryComponents:
                    moduleType = ModuleSelectionQueryFields.ModuleTypeComponent;
                    break;
                case ModuleSelectionQueryFields.CategoryServices:
                    moduleType = ModuleSelectionQueryFields.ModuleTypeService;
                    break;
                default:
                    moduleType = string.Empty;
                    break;
            }

            StringBuilder sbFilter = new StringBuilder();

            // The AND prefix is needed only when a NOT IN clause comes before it.
            // GetSearchFilterExpression puts its own AND in front of the whole base filter.
            if (selectedModules.Count > 0 && !string.IsNullOrEmpty(moduleType))
            {
                sbFilter.Append("AND ");
            }

            if (!string.IsNullOrEmpty(moduleType))
            {
                sbFilter.AppendFormat("{0} = '{1}'", ModuleSelectionQueryFields.ModuleTypeField, moduleType);
            }

            return sbFilter.ToString();
        }
    }
}
