// Stand-in for MvvmCross 5 data binding on Android: binding contexts, BindingInflate (layout XML with
// local:MvxBind="Target Source; ..."), fluent binding sets, and the binding builder with its "Language"
// value converter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding
{
    /// <summary>Registers the value converters the bindings name: "Language".</summary>
    public class MvxBindingBuilder
    {
        public static readonly Dictionary<string, IMvxValueConverter> Converters = new Dictionary<string, IMvxValueConverter>();

        /// <summary>
        /// Only the Language converter is registered, into a static dictionary; the MvvmCross
        /// DoRegistration also sets up the binder, parsers, target bindings and more converters
        /// through its IoC container.
        /// </summary>
        public virtual void DoRegistration() => Converters["Language"] = new MvxLanguageConverter();
    }

    /// <summary>The text of the key given as parameter, from the bound language binder.</summary>
    public class MvxLanguageConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (value as IMvxLanguageBinder)?.GetText(parameter as string);
    }

    /// <summary>One binding of a view member to a data-context property; updates the view when the property
    /// changes, and the property when an edit text's text changes (two-way); "Click" runs the bound command.</summary>
    public class MvxTargetBinding : IDisposable
    {
        readonly object _target;
        readonly string _targetName;
        readonly string _sourcePath;
        readonly IMvxValueConverter _converter;
        readonly object _parameter;
        INotifyPropertyChanged _source;
        object _dataContext;

        public MvxTargetBinding(object target, string targetName, string sourcePath, string converter, object parameter)
        {
            _target = target;
            _targetName = targetName;
            _sourcePath = sourcePath;
            _converter = converter == null ? null : MvxBindingBuilder.Converters[converter];
            _parameter = parameter;
            if (_targetName == "Text" && target is EditText edit)
                edit.TextChanged += (s, e) => WriteBack(edit.Text);
            // Execute(null) runs without asking CanExecute, and Enabled never follows the command,
            // unlike the MvvmCross click binding, which checks CanExecute first and tracks
            // CanExecuteChanged.
            if (_targetName == "Click" && target is View view)
                view.Click += (s, e) => (Read() as System.Windows.Input.ICommand)?.Execute(null);
        }

        public void SetDataContext(object dataContext)
        {
            if (_source != null)
                _source.PropertyChanged -= OnSourceChanged;
            _dataContext = dataContext;
            _source = dataContext as INotifyPropertyChanged;
            if (_source != null)
                _source.PropertyChanged += OnSourceChanged;
            Update();
        }

        void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the first segment of a dotted path is watched, so with "CurrentGroup.Name" a
            // Name change raised by CurrentGroup is not seen; MvvmCross listens at every step of
            // the path.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _sourcePath?.Split('.')[0])
                Update();
        }

        /// <summary>The source path may go through properties, e.g. "CurrentGroup.Name".</summary>
        object Read()
        {
            var value = _dataContext;
            foreach (var name in (_sourcePath ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                value = value?.GetType().GetProperty(name)?.GetValue(value);
            return value;
        }

        void Update()
        {
            if (_dataContext == null)
                return;
            var value = Read();
            var property = _target.GetType().GetProperty(_targetName);
            if (property == null || !property.CanWrite)
                return;
            if (_converter != null)
                value = _converter.Convert(value, property.PropertyType, _parameter, CultureInfo.CurrentUICulture);
            if (property.PropertyType == typeof(string))
                value = value?.ToString();
            if (!Equals(property.GetValue(_target), value))
                property.SetValue(_target, value);
        }

        void WriteBack(object value)
        {
            var property = _dataContext?.GetType().GetProperty(_sourcePath);
            // Nothing is written back for a dotted path, since GetProperty gets the whole path as
            // one name, or when a converter is set; MvvmCross walks the path and calls
            // ConvertBack.
            if (property != null && property.CanWrite && _converter == null && !Equals(property.GetValue(_dataContext), value))
                property.SetValue(_dataContext, property.PropertyType == typeof(string) ? value?.ToString() : value);
        }

        public void Dispose()
        {
            if (_source != null)
                _source.PropertyChanged -= OnSourceChanged;
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void AddBinding(MvvmCross.Binding.MvxTargetBinding binding);
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        readonly List<MvvmCross.Binding.MvxTargetBinding> _bindings = new List<MvvmCross.Binding.MvxTargetBinding>();
        object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings)
                    binding.SetDataContext(value);
            }
        }

        public void AddBinding(MvvmCross.Binding.MvxTargetBinding binding)
        {
            _bindings.Add(binding);
            binding.SetDataContext(_dataContext);
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwningTarget, TSource> CreateBindingSet<TOwningTarget, TSource>(this TOwningTarget target)
            where TOwningTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TOwningTarget, TSource>(target);
    }

    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        readonly TOwningTarget _owner;
        readonly List<Func<MvvmCross.Binding.MvxTargetBinding>> _descriptions = new List<Func<MvvmCross.Binding.MvxTargetBinding>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _descriptions.Add(description.Create);
            return description;
        }

        public void Apply()
        {
            foreach (var description in _descriptions)
                _owner.BindingContext.AddBinding(description());
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        readonly TTarget _target;
        string _targetName;
        string _sourcePath;
        string _converter;
        object _parameter;

        public MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        static string Name(LambdaExpression expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            _targetName = Name(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            // A nested lambda such as vm => vm.CurrentGroup.Name gives only "Name" here, where
            // MvvmCross binds the full path.
            _sourcePath = Name(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            _converter = converterName;
            _parameter = converterParameter;
            return this;
        }

        internal MvvmCross.Binding.MvxTargetBinding Create()
            => new MvvmCross.Binding.MvxTargetBinding(_target, _targetName ?? "Text", _sourcePath, _converter, _parameter);
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot = true);
    }

    public interface IMvxAndroidBindingContextOwner : IMvxBindingContextOwner
    {
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null) : base(source)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        /// <summary>Inflates the layout and binds each view's MvxBind attribute to this context's data.</summary>
        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot = true)
        {
            // The holder's inflater: a fragment given its view model before it is shown gets its activity's here.
            var inflater = LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(_context);
            var bound = new List<KeyValuePair<View, string>>();
            inflater.ViewCreated += (view, attributes) =>
            {
                var bind = attributes.GetAttributeValue(null, "MvxBind");
                if (!string.IsNullOrEmpty(bind))
                    bound.Add(new KeyValuePair<View, string>(view, bind));
            };
            var result = inflater.Inflate(resourceId, viewGroup, attachToRoot);
            foreach (var pair in bound)
                foreach (var part in pair.Value.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0))
                    AddBinding(Parse(pair.Key, part));
            return result;
        }

        static MvvmCross.Binding.MvxTargetBinding Parse(View view, string description)
        {
            var parts = description.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // Only "Target Source" is read; MvvmCross also parses options such as Converter= and
            // ConverterParameter=, which here end up inside the source path, e.g. "Name,
            // Converter=Language", so the read finds no property and gives null.
            return new MvvmCross.Binding.MvxTargetBinding(view, parts[0], parts.Length > 1 ? parts[1].Trim() : null, null, null);
        }
    }

    public static class MvxAndroidBindingContextHelpers
    {
        public static View BindingInflate(this IMvxAndroidBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot = true)
            => ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
    }
}

namespace MvvmCross.Calligraphy
{
    public class CalligraphyMvxAndroidBindingBuilder : MvvmCross.Binding.MvxBindingBuilder
    {
    }
}
