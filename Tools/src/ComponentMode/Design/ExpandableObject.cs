/*
 * Lets objects show as expandable nodes with pick lists in a property grid. Each ExpandableObject
 * registers its own ExpandablePropertiesTypeDescriptionProvider with TypeDescriptor when built and
 * removes it on Dispose or finalization. That provider lists the type's public properties by
 * reflection, giving ExpandablePropertyDescriptor to those whose type has public properties of its
 * own and DefaultPropertyDescriptor to the rest. ExpandablePropertyDescriptor mostly hands out
 * ExpandableConverter, which shows the collapsed text and offers list entries as an exclusive
 * drop-down. DefaultPropertyDescriptor then writes a picked entry into the existing list object
 * instead of replacing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Globalization;

namespace Tools.ComponentMode.Design
{
    /// <summary>
    /// Base for objects a grid should expand; the per-instance provider added in the constructor
    /// supplies the expansion and stays registered until Dispose or finalization.
    /// </summary>
    public abstract class ExpandableObject: IDisposable
    {
      private ExpandablePropertiesTypeDescriptionProvider _provider = null;
      /// <summary>
      /// Text shown for a collapsed node instead of ToString; ExpandableConverter.ConvertTo returns
      /// it for direct subclasses other than the two list types.
      /// </summary>
      private string expandableString = "(...)";

      protected ExpandableObject()
      {
        // Built for the runtime type so derived classes get their own properties listed; the
        // provider captures the one TypeDescriptor held for that type before this registration and
        // delegates to it.
        _provider = new ExpandablePropertiesTypeDescriptionProvider(this.GetType());
        // Registered for this instance only, so other objects of the same type keep their normal
        // description.
        TypeDescriptor.AddProvider(_provider, this);
      }
      ~ExpandableObject()
      {
        // The finalizer passes false so derived overrides can skip work on other managed objects;
        // here only the provider is removed.
        Dispose(false);
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool bDisposing)
      {
        if (_provider != null)
            TypeDescriptor.RemoveProvider(_provider, this);
        // Clearing the field makes later calls skip RemoveProvider.
        _provider = null;
      }

      /// <summary>
      /// Hidden from XML serialization and from the grid, since it is display text rather than
      /// data.
      /// </summary>
      [System.Xml.Serialization.XmlIgnore]
      [System.ComponentModel.Browsable(false)]
      public string ExpandableString
      {
        get { return expandableString; }
        set { expandableString = value; }
      }
    }


    /// <summary>
    /// Holds a set of choices and a picked value with no checks; the grid shows Value as the node
    /// text and offers List as a drop-down through ExpandableConverter.
    /// </summary>
    public class ExpandableList2 : ExpandableObject
    {
      private object[] list;
      public ExpandableList2(object[] list)
      {
        this.list = list;
      }

      public object[] List
      {
        get { return list; }
        set { list = value; }
      }

      private object val;

      /// <summary>
      /// The entry picked from List; unlike ExpandableList, it is stored as given and raises no events.
      /// </summary>
      public object Value
      {
        get { return val; }
        set { val = value; }
      }

      public override string ToString()
      {
        // Null when nothing is picked; ExpandableConverter returns this string as the grid text.
        if (val == null)
          return null;
        return val.ToString();
      }

    }

    /// <summary>
    /// Like ExpandableList2, but setting Value accepts only entries of List, matched by their
    /// string form, and lets handlers veto or observe the change.
    /// </summary>
    public class ExpandableList : ExpandableObject
    {
      private object[] list;
      private object val;

      public ExpandableList(object[] list)
      {
        this.list = list;
      }

      public ExpandableList(object[] list, object defaultValue)
      {
        this.list = list;
        // The default is stored as given, without checking it against List and without raising
        // events.
        this.val = defaultValue;
      }

      public object[] List
      {
        get { return list; }
        set { list = value; }
      }

      /// <summary>
      /// Returning false cancels the assignment in the Value setter.
      /// </summary>
      public delegate bool ValueChangingHandler(object sender, object oldValue, object newValue);

      public delegate void ValueChangedHandler(object sender, object oldValue, object newValue);

      private ValueChangingHandler valueChanging;
      private ValueChangedHandler valueChanged;
      
      public event ValueChangingHandler ValueChanging
      {
          // Add and remove are synchronized on the instance, so concurrent subscribers cannot lose
          // each other's handlers while delegates are combined.
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
          add
          {
              valueChanging = (ValueChangingHandler)Delegate.Combine(valueChanging, value);
          }

          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
          remove
          {
              valueChanging = (ValueChangingHandler)Delegate.Remove(valueChanging, value);
          }
      }

      public event ValueChangedHandler ValueChanged
      {
          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
          add
          {
              valueChanged = (ValueChangedHandler)Delegate.Combine(valueChanged, value);
          }

          [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
          remove
          {
              valueChanged = (ValueChangedHandler)Delegate.Remove(valueChanged, value);
          }
      }


      public object Value
      {
        get { return val; }
        set {
          // The incoming value is compared by ToString with each entry, so a string from the grid
          // selects the entry object itself; e.g. with entries 1 and 2 as ints, setting "2" stores
          // the int 2. A value matching no entry changes nothing, and the loop runs on after a
          // match.
          foreach (object o in list)
          {
            if (o.ToString() == value.ToString())
            {
              object oldValue = val;

              if (valueChanging != null)
              {
                // With several handlers the delegate returns the last handler's result; false
                // leaves val as it was and leaves the setter.
                if (!valueChanging(this, oldValue, o))
                  return;
              }
              val = o;

              // Reports the value held before the assignment and the entry now stored.
              if (valueChanged != null)
                valueChanged(this, oldValue, val);
            }
          }
        }
      }

      public override string ToString()
      {
        if (val == null)
          return null;
        return val.ToString();
      }

    }



    /// <summary>
    /// Descripción breve de DefaultPropertyDescriptor.
    /// </summary>
    public class DefaultPropertyDescriptor: PropertyDescriptor
    {
      PropertyInfo _prop;
      public PropertyInfo Prop { get { return _prop; } }
      public override bool IsReadOnly { 
        get
        {
          // GetSetMethod without arguments finds only a public setter, so a private or missing
          // setter makes the property read-only.
          if (Prop.GetSetMethod() == null)
            return true;
          else 
            return false;
        }
      }
      public override void ResetValue(object component)
      {
      }


      /// <summary>
      /// Reset is not supported, so ResetValue is never needed and does nothing.
      /// </summary>
      public override bool CanResetValue(object component)
      {
        return false;
      }

      public override bool ShouldSerializeValue(object component)
      {
        // Every value counts as differing from its default, so each one is treated as worth
        // serializing.
        return true;
      }

      public override Type ComponentType
      {
        get { return _prop.DeclaringType; }
      }

      public override Type PropertyType
      {
        get { return _prop.PropertyType; }
      }

      /// <summary>
      /// Name and attributes, inherited ones included, come from the reflected property, so
      /// attributes such as Browsable, Category or Editor on it take effect.
      /// </summary>
      public DefaultPropertyDescriptor(PropertyInfo prop) : base(prop.Name, (Attribute[])prop.GetCustomAttributes(typeof(Attribute), true)) 
      {
        _prop = prop;
      }

      public override object GetValue(object component)
      {
        // A null component yields null instead of reflecting on it.
        if (component == null)
          return null;

        return _prop.GetValue(component, null);
      }

      public override void SetValue(object component, object value)
      {
        // For list properties the existing list object is kept and only its selected value
        // changes, so ValueChanged fires from the list instead of OnValueChanged here;
        // ExpandableList2 has no such event.
        if (_prop.PropertyType == (typeof(ExpandableList)))
        {
            ExpandableList exp = (ExpandableList)_prop.GetValue(component, null);
            exp.Value = value;
        }
        else if (_prop.PropertyType == (typeof(ExpandableList2)))
        {
            ExpandableList2 exp = (ExpandableList2)_prop.GetValue(component, null);
            exp.Value = value;
            OnValueChanged(component, EventArgs.Empty);
        }
        else
        {
            // Plain properties are assigned by reflection, then handlers added through
            // AddValueChanged are told.
            _prop.SetValue(component, value, null);
            OnValueChanged(component, EventArgs.Empty);
        }
      }

      public override string DisplayName
      {
        get
        {
          return base.DisplayName;
        }
      }

      public override int GetHashCode()
      {
        // Equality and hash both follow the wrapped PropertyInfo, so two descriptors for the same
        // property are interchangeable.
        return _prop.GetHashCode();
      }

      public override bool Equals(object obj)
      {
        DefaultPropertyDescriptor other = obj as DefaultPropertyDescriptor;

        return other != null && other._prop.Equals(_prop);
      }

    }

    /// <summary>
    /// Descripción breve de ExpandablePropertiesTypeDescriptionProvider.
    /// </summary>
    public class ExpandablePropertiesTypeDescriptionProvider:
      TypeDescriptionProvider
    {
      /// <summary>
      /// The provider in effect for the type before this one; through CustomTypeDescriptor it
      /// supplies everything other than the property list.
      /// </summary>
      TypeDescriptionProvider _baseProvider;
      /// <summary>
      /// _propCache holds the unfiltered list and _filterCache the last filtered one; both are
      /// built once and shared by every descriptor this provider hands out, so values read into
      /// them stay as read at build time.
      /// </summary>
      PropertyDescriptorCollection _propCache;
      FilterCache _filterCache;
      public ExpandablePropertiesTypeDescriptionProvider(Type t)
      {
        _baseProvider = TypeDescriptor.GetProvider(t);
      }

      // Creates a custom ICustomTypeDescriptor
      public override ICustomTypeDescriptor GetTypeDescriptor(
        Type objectType, object instance)
      {
        // A new descriptor each call, wrapping the base one, while the property lists come from
        // this provider's caches.
        return new ExpandablePropertiesTypeDescriptor(this,
          _baseProvider.GetTypeDescriptor(objectType, instance), 
          objectType, instance);
      }

      // Holds a filter and resulting properties
      class FilterCache
      {
        public Attribute[] Attributes;
        public PropertyDescriptorCollection FilteredProperties;

        public bool IsValid(Attribute[] other)
        {

          // A cache with no stored filter never matches.
          if (other == null || Attributes == null)
            return false;

          if (Attributes.Length != other.Length)
            return false;

          // Attributes are compared by position, so the same filter in another order misses the
          // cache and is rebuilt.
          for (int i = 0; i < other.Length; i++)
          {
            if (!Attributes[i].Match(other[i]))
              return false;
          }

          return true;
        }
      }


      class ExpandablePropertiesTypeDescriptor: CustomTypeDescriptor
      {
        object instance;

        Type _objectType;
        ExpandablePropertiesTypeDescriptionProvider _provider;

        public ExpandablePropertiesTypeDescriptor(
          ExpandablePropertiesTypeDescriptionProvider provider,
          ICustomTypeDescriptor descriptor, Type objectType, object instance): base(descriptor)
        {
          if (provider == null)
            throw new ArgumentNullException("provider");

          if (descriptor == null)
            throw new ArgumentNullException("descriptor");

          if (objectType == null)
            throw new ArgumentNullException("objectType");

          this.instance = instance;
          _objectType = objectType;
          _provider = provider;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
          return GetProperties((Attribute[])null);
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
          // A null or empty array means no filter, so both GetProperties overloads share the
          // unfiltered cache.
          bool filtering = attributes != null && attributes.Length > 0;

          // Check filterCache first.
          FilterCache filterCache = _provider._filterCache;
          // Only the most recent filter is remembered; a different filter replaces it below.
          if (filtering && filterCache != null && filterCache.IsValid(attributes))
            return filterCache.FilteredProperties;
          // Then check propCache.
          PropertyDescriptorCollection propCache = _provider._propCache;
          if (!filtering && propCache != null)
            return propCache;
          // Nothing cached, must recreate.
          propCache = new PropertyDescriptorCollection(null);

          // Create a property for each PropertyInfo in the list 
          PropertyInfo[] oProps = _objectType.GetProperties();
          foreach (PropertyInfo oProp in oProps)
          {
              PropertyInfo[] subprops = oProp.PropertyType.GetProperties();

              PropertyDescriptor newProp = null;

              // Expandable when the type is not an array, pointer or by-ref and has public
              // properties; e.g. string has Length, so it qualifies, while int[] does not. The
              // current value is read now and kept for the converter, so instance must be
              // non-null.
              if (!(oProp.PropertyType.HasElementType) && subprops.Length > 0)
                  newProp = new ExpandablePropertyDescriptor(oProp, oProp.GetValue(instance, null));
              else
                  newProp = new DefaultPropertyDescriptor(oProp);


            // AttributeCollection.Contains keeps a property only when each filter attribute is
            // present on it or equals that attribute type's default.
            if (filtering && !newProp.Attributes.Contains(attributes))
              continue;

            propCache.Add(newProp);
          }

          if (filtering)
          {
            // Store the filter and results
            filterCache = new FilterCache();
            filterCache.FilteredProperties = propCache;
            filterCache.Attributes = attributes;
            _provider._filterCache = filterCache;
          }
          else
            // Store the cache
            _provider._propCache = propCache;
          // Return the properties
          return propCache;
        }
      }


      /// <summary>
      /// Here instance is the property's value read when the list was built, not the owning
      /// component; the converter reads list entries from it.
      /// </summary>
      public class ExpandablePropertyDescriptor : DefaultPropertyDescriptor
      {
          object instance;
          TypeConverter conv = null;

          public ExpandablePropertyDescriptor(PropertyInfo prop, object instance)
              : base(prop)
          {
              this.instance = instance;
              
          }

          public override TypeConverter Converter
          {
              get
              {
                  // Built on first use and reused afterwards.
                  if (conv == null)
                  {
                      bool bList = false;
                      if ((Prop.PropertyType == typeof(ExpandableList)) || (Prop.PropertyType == typeof(ExpandableList2)))
                          bList = true;

                      // A type with its own converter keeps it; list types and types with only the
                      // base TypeConverter get ExpandableConverter, which supplies expansion and
                      // pick lists.
                      if ((base.Converter.GetType() != typeof(TypeConverter)) || (bList))
                      {
                          if (!bList)
                              conv = base.Converter;
                          else
                              conv = new ExpandableConverter(instance, Prop);
                      }
                      else
                      {
                          conv = new ExpandableConverter(instance, Prop);
                      }
                  }
                  return conv;
              }
          }

      }

      /// <summary>
      /// Offers the entries of an ExpandableList value as the only allowed choices; for other
      /// property types the base converter's standard values are returned.
      /// </summary>
      public class CustomChoicesTypeConverter : TypeConverter
      {
          object instance;
          System.Reflection.PropertyInfo propertyInfo;
          public CustomChoicesTypeConverter(object instance, PropertyInfo propertyInfo )
          {
              this.instance = instance;
              this.propertyInfo = propertyInfo;
          }

          public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
          {
              return true;
          }


          public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
          {
              return true;
          }


          public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
          {
              if (propertyInfo.PropertyType == typeof(ExpandableList))
              {
                  return new StandardValuesCollection(((ExpandableList)instance).List);
              }
              else
              {
                  return base.GetStandardValues(context);
              }
          }
      }



      public class EditorCollection : CollectionEditor
      {
          public EditorCollection(System.Type type)
              : base(type)
          {
          }

          protected override CollectionForm CreateCollectionForm()
          {
              return base.CreateCollectionForm();
          }
          protected override object SetItems(object editValue, object[] value)
          {
              return base.SetItems(editValue, value);
          }

          protected override Type CreateCollectionItemType()
          {
              return base.CreateCollectionItemType();
          }

          /// <summary>
          /// Items are labelled by their type's DisplayNameAttribute only when exactly one is
          /// found; with none or several the label is empty.
          /// </summary>
          protected override string GetDisplayText(object value)
          {
              object[] att = value.GetType().GetCustomAttributes(typeof(DisplayNameAttribute), true);

              if (att.Length == 1)
              {
                  return ((DisplayNameAttribute)att[0]).DisplayName;
              }
              else if (att.Length > 1)
              {
                  return "";
              }

              return "";
          }
      }

      /// <summary>
      /// ExpandableObjectConverter supplies the child properties; this subclass adds the collapsed
      /// text and the list drop-down.
      /// </summary>
      class ExpandableConverter : ExpandableObjectConverter
      {
          PropertyInfo propertyInfo;
          object instance;

          public ExpandableConverter(object instance, PropertyInfo propertyInfo)
          {
              this.propertyInfo = propertyInfo;
              this.instance = instance;
          }

          public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
          {
              // Only types whose direct base is ExpandableObject get custom text; a class two
              // levels down has its intermediate parent as BaseType and uses the base conversion.
              if (propertyInfo.PropertyType.BaseType == typeof(ExpandableObject))
              {
                  if (value == null)
                      return value;
                  if ((propertyInfo.PropertyType == typeof(ExpandableList)) || (propertyInfo.PropertyType == typeof(ExpandableList2)))
                  {
                      // Lists show their picked value, or null when nothing is picked.
                      return value.ToString();
                  }

                  return ((ExpandableObject)value).ExpandableString;
              }

              return base.ConvertTo(context, culture, value, destinationType);
          }

          public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
          {
              if (propertyInfo.PropertyType == typeof(ExpandableList) || (propertyInfo.PropertyType == typeof(ExpandableList2)) )
                  return true;
              else
                  return false;
          }

          public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
          {
              if (propertyInfo.PropertyType == typeof(ExpandableList) || (propertyInfo.PropertyType == typeof(ExpandableList2)) )
                  return true;
              else
                  return false;
          }

          public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
          {
              // Entries come from the list object read when the descriptor was built; the value
              // picked in the drop-down then reaches DefaultPropertyDescriptor.SetValue.
              if (propertyInfo.PropertyType == typeof(ExpandableList))
              {
                  return new StandardValuesCollection(((ExpandableList)instance).List);
              }
              else if (propertyInfo.PropertyType == typeof(ExpandableList2))
              {
                  return new StandardValuesCollection(((ExpandableList2)instance).List);
              }
              else
              {
                  return base.GetStandardValues(context);
              }
          }
       }
  }
}
