/*
 * Supplies search results to an Intellibox control from a chemical list that ChemicalService loads
 * into memory. DoSearch lowercases the term, filters names and CAS numbers by the chosen mode,
 * then passes a message through the injected setter. Assign NoResultsTextSetter before the first
 * search, because DoSearch calls it on every search.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using FeserWard.Controls;
using Business.Services;
using BusinessObjects;

namespace Interface.ViewModels
{
    public class ChemicalSearchListProvider : IIntelliboxResultsProvider
    {
        private ChemicalService _chemicalService;
        private ObservableCollection<ChemicalInfo> _chemicalList;

        private Action<string> _noResultsTextSetter;

        public Action<string> NoResultsTextSetter { set => _noResultsTextSetter = value; }


        //Constructor
        public ChemicalSearchListProvider() => Reset();

        /// <summary>
        /// Calling this again builds a new service and reloads the list, so later searches run
        /// against fresh data.
        /// </summary>
        public void Reset()
        {
            _chemicalService = new ChemicalService(false);
            _chemicalList = new ObservableCollection<ChemicalInfo>(_chemicalService.LoadChemicals());
        }

        public IEnumerable DoSearch(string searchTerm, int maxResults, object selectedSearchMode)
        {
            IEnumerable result = null;
            // The mode arrives as an object and is cast to a string. A value other than the three
            // names below leaves the result null.
            var comboBoxValue = (string) selectedSearchMode;
            var eSearchTerm = searchTerm?.ToLower();

            //Perform search
            if (string.IsNullOrEmpty(searchTerm))
            {
                // An empty term returns every chemical.
                result = _chemicalList;
            }
            else
            {
                switch (comboBoxValue)
                {
                    case "StartsWith":
                        // Leading zeros are trimmed from both the CAS number and the term, so a
                        // stored "0064-17-5" matches the term "64".
                        result = _chemicalList.Where(x =>
                            x.CombinedName.ToLower().StartsWith(eSearchTerm) ||
                            x.CASNumber.ToLower().TrimStart('0').StartsWith(eSearchTerm.TrimStart('0')));
                        break;
                    case "Contains":
                        // Contains compares the raw lowercased CAS number without trimming zeros.
                        result = _chemicalList.Where(x =>
                            x.CombinedName.ToLower().Contains(eSearchTerm) ||
                            x.CASNumber.ToLower().Contains(eSearchTerm));
                        break;
                    case "Equals":
                        result = _chemicalList.Where(x =>
                            x.CombinedName.ToLower().Equals(eSearchTerm) ||
                            x.CASNumber.ToLower().TrimStart('0').Equals(eSearchTerm.TrimStart('0')));
                        break;
                }
            }

            //Uses count method to determine if the list provider has any matches
            var resultValue = 0;
            
            if (result != null)
            {
                resultValue = result.OfType<ChemicalInfo>().Count();
            }
            
            //Change message based on search value
            if (resultValue == 0 && (_chemicalList.Where(x => x.CASNumber.ToLower().Contains(eSearchTerm)).OfType<ChemicalInfo>().Any() ||
                _chemicalList.Where(x => x.CombinedName.ToLower().Contains(eSearchTerm)).OfType<ChemicalInfo>().Any()))
            {
               // This is reached only when the chosen mode found nothing but some name or CAS
               // number still contains the term. For example, Equals with "ethan" finds no match,
               // yet a partial match exists. Every other case clears the message with null.
               _noResultsTextSetter("No matching chemical found");
            }
            else
            {
                _noResultsTextSetter(null);
            }

            // Where is lazy, so the filter runs again each time the caller enumerates the result.
            return result;
        }
    }
}
