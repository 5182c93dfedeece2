/*
 * Defines a DataGrid column whose header and visibility can follow data bindings and whose cells
 * are built from data templates. A binding given to HeaderBinding or VisibilityBinding targets an
 * internal dependency property. That property's static change callback hands the new value to a
 * virtual handler, which copies it into the inherited Header or Visibility. Cells come from
 * CellTemplate and CellEditingTemplate, and each falls back to the other. A column with neither
 * template throws outside a design tool.
 */
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System;
using System.ComponentModel;

namespace Valnebex.Web.Silverlight.Core.Controls.DataGrid
{
    public class ValnebexDataGridTemplateColumn : DataGridBoundColumn
    {
        /// <summary>
        /// Serves only as a binding target: HeaderBinding attaches here, and the change callback is
        /// what moves the value into Header. The default is null.
        /// </summary>
        internal static readonly DependencyProperty HeaderValueProperty = DependencyProperty.Register("HeaderValue", typeof(object), typeof(ValnebexDataGridTemplateColumn), new PropertyMetadata(null, OnHeaderValuePropertyChanged));
        /// <summary>
        /// The default (Visibility)0 is Visible. The callback runs only when the bound value
        /// differs from the current one, so a binding whose first value is Visible does not call
        /// OnVisibilityPropertyChanged.
        /// </summary>
        internal static readonly DependencyProperty VisibilityValueProperty = DependencyProperty.Register("VisibilityValue", typeof(Visibility), typeof(ValnebexDataGridTemplateColumn), new PropertyMetadata((Visibility)0, OnVisibilityPropertyPropertyChanged));



        private Binding _headerBinding;

        private Binding _visibilityBinding;

        private DataTemplate _cellEditingTemplate;

        private DataTemplate _cellTemplate;



        /// <summary>
        /// The cast guards against a different owner type; for such an object the change is
        /// ignored. The casts of OldValue and NewValue hold because the property is registered as
        /// Visibility.
        /// </summary>
        private static void OnVisibilityPropertyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as ValnebexDataGridTemplateColumn;

            if (column != null)
            {
                column.OnVisibilityPropertyChanged((Visibility)e.OldValue, (Visibility)e.NewValue);
            }
        }

        private static void OnHeaderValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = d as ValnebexDataGridTemplateColumn;
            if (column != null)
            {
                column.OnHeaderValueChanged(e.OldValue, e.NewValue);
            }
        }
        public ValnebexDataGridTemplateColumn()
        {

        }
        /// <summary>
        /// Assigning the same instance does nothing. A non-null binding has validation-exception
        /// reporting turned off on that Binding object and is then attached to HeaderValueProperty,
        /// so source changes reach Header through OnHeaderValuePropertyChanged. Assigning null only
        /// clears the field, and a binding attached earlier stays on the property.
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
        /// Works like HeaderBinding, but the target is VisibilityValueProperty. The bound source
        /// must therefore produce a Visibility, and each change ends in
        /// OnVisibilityPropertyChanged.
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
        /// A plain field with no change notification, so a new template is seen only by later
        /// GenerateEditingElement or GenerateElement calls.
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
          /// Prefers CellEditingTemplate and falls back to CellTemplate. LoadContent builds a new
          /// element tree on every call, and a root that is not a FrameworkElement makes the result
          /// null.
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
                // In a design tool a missing template yields an empty cell, so the designer can
                // still render the grid. At run time it is an exception.
                if (!DesignerProperties.IsInDesignTool)
                {
                    throw new Exception(string.Format("Missing template for type '{0}'", typeof(ValnebexDataGridTemplateColumn)));
                }
                else
                {
                    return null;
                }
            }
        }

          /// <summary>
          /// Uses the opposite order from GenerateEditingElement, so a column that has only an
          /// editing template shows the editor in both display and edit mode.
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
                    throw new Exception(string.Format("Missing template for type '{0}'", typeof(ValnebexDataGridTemplateColumn)));
                }
                else
                {
                    return null;
                }
            }
        }
          /// <summary>
          /// DataGrid passes this return value back to CancelCellEdit as uneditedValue, so that
          /// parameter is always null here.
          /// </summary>
          protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {

            return null;

        }
          /// <summary>
          /// The base copies the bound value into Header unchanged, so a binding that yields null
          /// clears the header. Overrides receive both the old and new values.
          /// </summary>
          protected virtual void OnHeaderValueChanged(object oldValue, object newValue)
        {

            Header = newValue;

        }


        /// <summary>
        /// The bound Visibility goes straight onto the column, and the old value is not used.
        /// </summary>
        protected virtual void OnVisibilityPropertyChanged(Visibility oldValue, Visibility newValue)
        {

            Visibility = newValue;

        }
    }
}
