/*
 * Provides a DataGrid column whose Header and Visibility are driven by bindings and whose cell
 * content comes from data templates. A binding assigned to HeaderBinding or VisibilityBinding is
 * set on a hidden dependency property of the column. The property's change callback forwards each
 * new value to an overridable handler that writes Header or Visibility. Display and editing
 * elements come from CellTemplate or CellEditingTemplate, with each template used when the other
 * is absent. The column throws when both are missing, except inside a design tool.
 */
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System;
using System.ComponentModel;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class DataGridBindableTemplateColumn : DataGridBoundColumn
    {
        /// <summary>
        /// Exists so that a Binding has a dependency property to target; its change callback writes
        /// Header. It starts as null.
        /// </summary>
        internal static readonly DependencyProperty HeaderValueProperty = DependencyProperty.Register("HeaderValue", typeof(object), typeof(DataGridBindableTemplateColumn), new PropertyMetadata(null, OnHeaderValuePropertyChanged));
        /// <summary>
        /// Starts as Visible, the Visibility value 0. A bound value equal to the current one raises
        /// no callback, so the first Visible from a binding leaves the column untouched.
        /// </summary>
        internal static readonly DependencyProperty VisibilityValueProperty = DependencyProperty.Register("VisibilityValue", typeof(Visibility), typeof(DataGridBindableTemplateColumn), new PropertyMetadata((Visibility)0, OnVisibilityPropertyPropertyChanged));



        private Binding _headerBinding;

        private Binding _visibilityBinding;

        private DataTemplate _cellEditingTemplate;

        private DataTemplate _cellTemplate;



        /// <summary>
        /// Objects of another type are skipped by the as-cast. The value casts are valid because
        /// the property type is Visibility.
        /// </summary>
        private static void OnVisibilityPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as DataGridBindableTemplateColumn;

            if (column != null)
            {
                column.OnVisibilityPropertyChanged((Visibility)e.OldValue, (Visibility)e.NewValue);
            }
        }

        private static void OnHeaderValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as DataGridBindableTemplateColumn;
            if (column != null)
            {
                column.OnHeaderValueChanged(e.OldValue, e.NewValue);
            }
        }
        public DataGridBindableTemplateColumn()
        {

        }
        /// <summary>
        /// Re-assigning the same Binding is a no-op. For a non-null Binding, ValidatesOnExceptions
        /// and NotifyOnValidationError are set to false on the caller's object before it is bound
        /// to HeaderValueProperty. Header then follows the source through
        /// OnHeaderValuePropertyChanged. Setting null clears only the field and detaches nothing.
        /// </summary>
        public Binding HeaderBinding
        {

            get { return _headerBinding; }

            set
            {

                if (_headerBinding != value)
                {

                    _headerBinding = value;

                    if (_headerBinding != null)
                    {

                        _headerBinding.ValidatesOnExceptions = false;

                        _headerBinding.NotifyOnValidationError = false;

                        BindingOperations.SetBinding(this, HeaderValueProperty, _headerBinding);

                    }

                }

            }

        }
        /// <summary>
        /// Same pattern as HeaderBinding, aimed at VisibilityValueProperty. The source value has to
        /// be a Visibility for the cast in the callback.
        /// </summary>
        public Binding VisibilityBinding
        {

            get { return _visibilityBinding; }

            set
            {

                if (_visibilityBinding != value)
                {

                    _visibilityBinding = value;

                    if (_visibilityBinding != null)
                    {

                        _visibilityBinding.ValidatesOnExceptions = false;

                        _visibilityBinding.NotifyOnValidationError = false;

                        BindingOperations.SetBinding(this, VisibilityValueProperty, _visibilityBinding);

                    }

                }

            }

        }


        /// <summary>
        /// Raises no notification on change, so only elements generated after the assignment use
        /// the new template.
        /// </summary>
        public DataTemplate CellEditingTemplate
        {

            get
            {

                return _cellEditingTemplate;

            }

            set
            {

                if (_cellEditingTemplate != value)
                {

                    _cellEditingTemplate = value;
                }
            }

        }



        public DataTemplate CellTemplate
        {

            get
            {

                return _cellTemplate;

            }

            set
            {

                if (_cellTemplate != value)
                {

                    _cellTemplate = value;

                }

            }

        }


          protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue)
        {

            editingElement = GenerateEditingElement(null, null);

        }


          /// <summary>
          /// Editing content comes from CellEditingTemplate if set, otherwise from CellTemplate.
          /// Every call produces a fresh tree via LoadContent, and a non-FrameworkElement root
          /// gives null.
          /// </summary>
          protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {

            if (CellEditingTemplate != null)
            {

                return CellEditingTemplate.LoadContent() as FrameworkElement;

            }
            else if (CellTemplate != null)
            {

                return CellTemplate.LoadContent() as FrameworkElement;

            }

            else
            {
                // At design time, missing templates give a null element so the design surface
                // keeps working. At run time they raise an exception naming this column type.
                if (!DesignerProperties.IsInDesignTool)
                {
                    throw new Exception(string.Format("Missing template for type '{0}'", typeof(DataGridBindableTemplateColumn)));
                }
                else
                {
                    return null;
                }
            }
        }

          /// <summary>
          /// The template order is reversed relative to editing. A column with only
          /// CellEditingTemplate therefore renders the editing tree even when not in edit mode.
          /// </summary>
          protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {

            if (CellTemplate != null)
            {

                return CellTemplate.LoadContent() as FrameworkElement;

            }

            else if (CellEditingTemplate != null)
            {

                return CellEditingTemplate.LoadContent() as FrameworkElement;

            }

            else
            {
                if (!DesignerProperties.IsInDesignTool)
                {
                    throw new Exception(string.Format("Missing template for type '{0}'", typeof(DataGridBindableTemplateColumn)));
                }
                else
                {
                    return null;
                }
            }
        }
          /// <summary>
          /// This null is what DataGrid later hands to CancelCellEdit as uneditedValue.
          /// </summary>
          protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {

            return null;

        }
          /// <summary>
          /// Writes the bound value to Header as is, so a null from the binding empties the header.
          /// Overrides can use oldValue as well.
          /// </summary>
          protected virtual void OnHeaderValueChanged(object oldValue, object newValue)
        {

            Header = newValue;

        }


        /// <summary>
        /// Applies the bound value directly to the column's Visibility and ignores oldValue.
        /// </summary>
        protected virtual void OnVisibilityPropertyChanged(Visibility oldValue, Visibility newValue)
        {

            Visibility = newValue;

        }
    }
}
