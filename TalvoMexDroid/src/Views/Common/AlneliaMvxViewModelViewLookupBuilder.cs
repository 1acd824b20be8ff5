/*
 * Builds the MvvmCross table that maps each ViewModel type to its View type. It scans every type
 * in the given assemblies and asks the registered IMvxViewModelTypeFinder which ViewModel each
 * candidate view belongs to, dropping types for which it returns null. Build allows only one view
 * per ViewModel. ToDictionary throws on a duplicate key, and that failure is turned into a wrapped
 * exception that lists every ViewModel with more than one view. BuildList runs the same scan but
 * returns every pair.
 */
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.IoC;
using MvvmCross.Core.ViewModels;
using System;
using System.Linq;

namespace TalvoMex.Droid.Views.Common
{
    public class AlneliaMvxViewModelViewLookupBuilder : IMvxTypeToTypeLookupBuilder
    {
        public virtual IDictionary<Type, Type> Build(IEnumerable<Assembly> sourceAssemblies)
        {
            var associatedTypeFinder = Mvx.Resolve<IMvxViewModelTypeFinder>();

            // The query is lazy: the finder runs only when the result is enumerated, and the error
            // path enumerates it a second time.
            var associations = from assembly in sourceAssemblies
                               from candidateViewType in assembly.ExceptionSafeGetTypes()
                               let wrapper = new { assembly, candidateViewType }
                               select new { wrapper, viewModelType = associatedTypeFinder.FindTypeOrNull(wrapper.candidateViewType) };

            // Pairs are keyed by ViewModel type with the view as the value, so two views for one
            // ViewModel collide as keys.
            var goodAssociations = from association in associations
                                   where association.viewModelType != null
                                   select new KeyValuePair<Type, Type>(association.viewModelType, association.wrapper.candidateViewType);

            try
            {
                return goodAssociations.ToDictionary(x => x.Key, x => x.Value);
            }
            catch (ArgumentException exception)
            {
                // ReportBuildProblem only builds the exception, so it is thrown here.
                throw ReportBuildProblem(goodAssociations, exception);
            }
        }

        // Discover all types that will be registered as candidates that map to more than one ViewModel
        private static Exception ReportBuildProblem(IEnumerable<KeyValuePair<Type, Type>> views, ArgumentException exception)
        {
            // Groups pairs by ViewModel. For example, views AView and BView both mapping to
            // FooViewModel give Count 2 and produce "2*FooViewModel (AView,BView)"; several such
            // problems are joined with ";".
            var counts = from v in views
                         group v by v.Key into g
                         select new { g.Key.Name, Count = g.Count(), ViewNames = g.Select(v => v.Value.Name).ToList() };

            var problems = from g in counts
                           where g.Count > 1
                           select string.Format("{0}*{1} ({2})", g.Count, g.Name, string.Join(",", g.ViewNames));

            var probArr = problems.ToArray();

            // If no ViewModel has more than one view, the ArgumentException has another cause, so
            // a generic message is wrapped instead.
            if (!probArr.Any())
                return exception.MvxWrap("Unknown problem in ViewModelViewLookup construction");

            var problem = string.Join(";", probArr);

            return exception.MvxWrap("Problem seen creating View-ViewModel lookup table - you have more than one View registered for the ViewModels: {0}", problem);
        }

        public virtual List<KeyValuePair<Type, Type>> BuildList(IEnumerable<Assembly> sourceAssemblies)
        {
            var associatedTypeFinder = Mvx.Resolve<IMvxViewModelTypeFinder>();

            var associations = from assembly in sourceAssemblies
                               from candidateViewType in assembly.ExceptionSafeGetTypes()
                               let wrapper = new { assembly, candidateViewType }
                               select new { wrapper, viewModelType = associatedTypeFinder.FindTypeOrNull(wrapper.candidateViewType) };

            var goodAssociations = from association in associations
                                   where association.viewModelType != null
                                   select new KeyValuePair<Type, Type>(association.viewModelType, association.wrapper.candidateViewType);

            try
            {
                // Duplicates are kept here, so one ViewModel can appear in several pairs.
                return goodAssociations.ToList();
            }
            catch (ArgumentException exception)
            {
                throw ReportBuildProblem(goodAssociations, exception);
            }
        }
    }
}
