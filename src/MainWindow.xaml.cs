/*
 * Drives the main window of a WPF tool that searches stored measurements and exports them to CSV,
 * and that parses pasted raw text into rows that can be edited and uploaded as a measurement
 * package. When started with command-line arguments it runs a console loop through CmdArgs instead
 * and then shuts the application down. A search goes from the bound inputs through SetQuery to the
 * shared CLIENT. The result is stored reversed in MEASUREMENTmodel, and the DgPreview grid is
 * rebuilt whenever the date format or the average changes. A parse fills two collections from one
 * input: a dynamic one shown in DataGridParsedData and a dictionary one that is uploaded. Deletes,
 * renames and cell edits must keep these two in step, and column renames are only recorded in
 * CHANGEDheaders until Save data applies them to the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using NorteDor.ServiceRef;
using System.Globalization;
using System.ComponentModel;
using System.Dynamic;
using Microsoft.Win32;
using System.IO;
using MessageBox = System.Windows.MessageBox;

namespace NorteDor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Variables
        //HTTPClient
        private GetAndSetMeasurements CLIENT = new GetAndSetMeasurements();
        //Model from getting measurement data
        private MeasurementModel[] MEASUREMENTmodel;
        /// <summary>
        /// Starts false, so the first Export after launch asks before overwriting. SelectDirectory
        /// sets it to true, and so does a confirmed prompt. A successful write sets it back to
        /// false, so a later export to the same file asks again.
        /// </summary>
        private bool HasUserChangedTheFilenameAfterWriting;

        //Bind behaviour
        ObservableCollection<SensorViewModel> SENSORexportCOLLECTION = new ObservableCollection<SensorViewModel>();
        /// <summary>
        /// Filled once by SetPossibleDatetimeFormats and shown in cmbDatetimeFormat; its first
        /// entry is the one selected at start.
        /// </summary>
        ObservableCollection<PossibleDatetimeFormats> DATETIMEFORMATCOLLECTION = new ObservableCollection<PossibleDatetimeFormats>();
        /// <summary>
        /// Rows of the export preview. ExportDataToPreview clears it and then replaces the field
        /// with the collection PREVIEWSETTER builds, so DgPreview.ItemsSource has to be reassigned
        /// each time.
        /// </summary>
        ObservableCollection<object> PREVIEWcollection = new ObservableCollection<object>();
        /// <summary>
        /// Backs the search inputs through the bindings made in SetSearchBindings; SetQuery,
        /// SaveQuery, ResetSearchInputs and PopulateSearchInputs read or write it directly.
        /// </summary>
        SearchViewModel SEARCHviewMODEL = new SearchViewModel();
        /// <summary>
        /// Export settings shared by the export panel, the preview builder, the CSV writer and
        /// saved queries; the date format and the average are written into it by the change
        /// handlers below.
        /// </summary>
        Exportmodel EXPORTmodel = new Exportmodel();
        PreviewModelSetter PREVIEWSETTER = new PreviewModelSetter();

        /// <summary>
        /// Sensors for the import tab, filled when pwdDataBox loses focus, just as
        /// SENSORexportCOLLECTION is filled from pwdBox for the search tab.
        /// </summary>
        ObservableCollection<SensorViewModel> SENSORimportCOLLECTION = new ObservableCollection<SensorViewModel>();
        ParseViewModel PARSEviewMODEL = new ParseViewModel();
        ParseData PARSEDATA = new ParseData();
        /// <summary>
        /// Filled together with PARSEDcollectionDICTIONARY by btnParse_Click from the same view
        /// model. This collection is the parsed grid's ItemsSource, while the dictionaries are what
        /// btnDataSave_Click uploads. Row deletes remove from both, and cell edits are copied into
        /// the dictionaries by ChangeParseDicValues.
        /// </summary>
        ObservableCollection<BindableDynamicDictionary> PARSEDcollectionDYNAMIC = new ObservableCollection<BindableDynamicDictionary>();
        ObservableCollection<Dictionary<string, string>> PARSEDcollectionDICTIONARY = new ObservableCollection<Dictionary<string, string>>();

        /// <summary>
        /// Maps a column's parsed header to its latest new name. The grid header changes at once,
        /// but the dictionary keys change only in btnDataSave_Click, which then clears the map.
        /// btnParse_Click also clears it, and MenuItemDelete_Click drops the entry of a deleted
        /// column.
        /// </summary>
        Dictionary<string, string> CHANGEDheaders = new Dictionary<string, string>();

        #endregion

        #region Constructor

        /// <summary>
        /// When the program is started with arguments it runs in console mode: the window is
        /// initialised but stays hidden, and the console loop shuts the application down.
        /// </summary>
        public MainWindow()
        {
            // Registered first, so that exceptions reaching the dispatcher from anywhere later end
            // in a message box instead of ending the application.
            Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
            // The first element is the program itself, so a length above one means at least one
            // argument was given.
            string[] args = Environment.GetCommandLineArgs();
            //args size
            if (args.Length > 1)
            {
                //Console Mode
                // Hidden keeps StartupUri from showing the window. useCmdArgs returns at its first
                // await, so the rest of the constructor runs while the console loop goes on.
                this.Visibility = Visibility.Hidden;
                useCmdArgs(args);
            }
            

            // Must run before any named control is touched; every later line of the constructor
            // uses controls created here.
            InitializeComponent();
            this.Height = 800;


            //Exports
            add_copy_handle_listview(lstvDataSensors, SENSORimportCOLLECTION);        //Copy selected
            // Each list view gets its own Ctrl+C binding that copies from the collection it
            // displays.
            add_copy_handle_listview(lstvSensors, SENSORexportCOLLECTION);            //Copy selected


            #region Pull My Queries From Folder
            //lstvQueries.ItemsSource
            SaveLoadQueries load = new SaveLoadQueries();
            // Saved queries are read once at start; SaveQuery and DeleteQuery reload this source
            // after each change.
            lstvQueries.ItemsSource = load.SavedQueriesToListView();

            //Window
            this.DataContext = this;
            //Export
            stackPanelExport.DataContext = EXPORTmodel;
            #endregion

            #region Possible Datetime applications
            //Set all possible datetime formats
            SetPossibleDatetimeFormats();
            //Make combobox bindings (possible datetime formats)
            makeComboboxBindings(cmbDatetimeFormat, DATETIMEFORMATCOLLECTION, "PossibleFormat", "PossibleFormat", "DATETIMEFORMATCOLLECTION.PossibleFormat", 0);
            #endregion

            // Both sensor lists start empty and fill when the matching key box loses focus and the
            // sensors for that key arrive.
            lstvSensors.ItemsSource = SENSORexportCOLLECTION;
            lstvDataSensors.ItemsSource = SENSORimportCOLLECTION;  //Populate in 'ParseWindow'


            // Called again after code writes to SEARCHviewMODEL (see PopulateSearchInputs and
            // ResetSearchInputs), so that the controls show the new values.
            SetSearchBindings();

            #region Data import
            // Both panels edit the same ParseViewModel; btnParse_Click adds the raw text and the
            // header choice before parsing it.
            pnlParseOptions.DataContext = PARSEviewMODEL;
            PnlRawData.DataContext = PARSEviewMODEL;
            #endregion
        }

        /// <summary>
        /// Console loop. It repeats until a write reports success or a CancelledException is
        /// caught. If "key" is missing it prompts for new parameters and tries again. When the query,
        /// export model or measurements come back null, CmdArgs has already asked for new
        /// parameters, and the next round uses them.
        /// </summary>
        async private void useCmdArgs(string[] args)
        {
            CmdArgs cmd = new CmdArgs();
            // The arguments become a name-to-value map, and "key" must be one of its names before
            // any query is built.
            Dictionary<string, string> dic = cmd.ArgsToDictionary(args);
            bool quit = false;
            do
            {
                try
                {
                    //Make Query
                    if (dic != null && dic.Count > 0 && dic.ContainsKey("key"))
                    {
                        MeasurementQueryModel measurementquery = cmd.SetQuery(dic);
                        if (measurementquery != null)
                        {
                            Exportmodel exportModel = cmd.SetExportModel(dic);
                            if(exportModel != null)
                            {
                                // This local hides the window field, so measurements fetched in
                                // console mode are written out and never kept in MEASUREMENTmodel.
                                var MEASUREMENTmodel = await cmd.GetMeasurementsAsync(measurementquery);
                                if (MEASUREMENTmodel != null)
                                {
                                    // Only a true result from Write ends the loop; a false one
                                    // starts another round.
                                    quit = cmd.Write(MEASUREMENTmodel, exportModel);
                                }
                                else
                                    cmd.ConsoleWrite("Operation failed!");
                            }
                        }
                    }
                    else
                    {
                        cmd.ConsoleWrite("key is required");
                        args = cmd.GiveNewParameters();
                        dic = cmd.ArgsToDictionary(args);
                    }
                }
                catch (Exception e)
                {
                    cmd.ConsoleWrite(e.Message);
                    // Exceptions are matched by type name, so any class called CancelledException
                    // ends the loop. Every other error is printed, and the next round starts with
                    // the same map.
                    Type err = e.GetType();
                    if (err.Name == "CancelledException")
                        quit = true;
                }
            } while (!quit);
            // After the loop the user is asked for a key press, and the whole application shuts
            // down, hidden window included.
            cmd.ConsoleWrite("Operation Shutdown");
            cmd.pressAnykey();
            Application.Current.Shutdown();
        }

        #endregion

        #region Searching
        /// <summary>
        /// Makes five TwoWay bindings with PropertyChanged triggers, so each keystroke or picker
        /// change goes straight to SEARCHviewMODEL. A fresh Binding is built for each control
        /// because WPF does not allow a binding to be changed once it is in use. Calling this again
        /// replaces the bindings, and the controls then read the view model's current values.
        /// </summary>
        private void SetSearchBindings()
        {
            Binding binding = new Binding();
            binding.Source = SEARCHviewMODEL;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            binding.Path = new PropertyPath("Tag");
            txtTag.SetBinding(TextBox.TextProperty, binding);

            binding = new Binding();
            binding.Source = SEARCHviewMODEL;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            binding.Path = new PropertyPath("Obj");
            txtObject.SetBinding(TextBox.TextProperty, binding);

            binding = new Binding();
            binding.Source = SEARCHviewMODEL;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            binding.Path = new PropertyPath("TimerangeStart");
            // The pickers are bound to TimerangeStart and TimerangeEnd, which SetQuery and
            // DtpValuesChange treat as month-first date strings.
            DtpFrom.SetBinding(DateTimePicker.ValueProperty, binding);

            binding = new Binding();
            binding.Source = SEARCHviewMODEL;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            binding.Path = new PropertyPath("TimerangeEnd");
            DtpTo.SetBinding(DateTimePicker.ValueProperty, binding);

            binding = new Binding();
            binding.Source = SEARCHviewMODEL;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            binding.Path = new PropertyPath("Take");
            txtTake.SetBinding(TextBox.TextProperty, binding);
        }

        #endregion

        #region Usefull-ish methods
        /// <summary>
        /// SelectedIndex is applied last, so it decides the final selection whatever SelectedValue
        /// matched; the default of -1 leaves nothing selected.
        /// </summary>
        private void makeComboboxBindings(ComboBox cmb, IEnumerable<object> ItemSource, string DisplayMemberPath, string SelectedValuePath, string SelectedValue, int SelectedIndex = -1)
        {
            cmb.ItemsSource = ItemSource;
            cmb.DisplayMemberPath = DisplayMemberPath;
            cmb.SelectedValuePath = SelectedValuePath;
            cmb.SelectedValue = SelectedValue;
            cmb.SelectedIndex = SelectedIndex;
        }

        /// <summary>
        /// Handling "Copy" block
        /// </summary>
        private void add_copy_handle_listview(ListView lv, ObservableCollection<SensorViewModel> collection)
        {
            // The handler captures lv and collection, so each list view copies from its own
            // collection.
            ExecutedRoutedEventHandler copy_handler_ =
                (sender_, arg_) => { copy_selected(lv, collection); };
            // A new RoutedCommand per list carries the Ctrl+C gesture. Because the command binding
            // sits on the list view, the gesture only acts while focus is inside that list.
            RoutedCommand handle_command_ = new RoutedCommand("Copy", typeof(GridView));
            handle_command_.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control, "Copy"));
            lv.CommandBindings.Add(new CommandBinding(handle_command_, copy_handler_));

            //Fix for COM exception
            try
            {
                // Touches the clipboard once during setup, and a COMException from it is ignored
                // so that the rest of the constructor still runs.
                System.Windows.Clipboard.SetData(DataFormats.Text, "");
            }
            catch (System.Runtime.InteropServices.COMException)
            {

            }
        }

        #region Searching Data
        /// <summary>
        /// A null query, which SetQuery returns for an empty key, does nothing. A null result keeps
        /// the previous measurements. Otherwise the array is reversed in place, shown in the
        /// preview and only then stored in MEASUREMENTmodel.
        /// </summary>
        async private Task SearchData(MeasurementQueryModel query)
        {
            if (query != null)
            {
                var MEASUREMENTmodel = await CLIENT.GetMeasurementsAsync(query);
                if (MEASUREMENTmodel != null)
                {
                    // The preview and the stored copy share this order, so exports match what is
                    // shown; DgPreview_Sorting reverses the stored array again when the Timestamp
                    // column is sorted.
                    Array.Reverse(MEASUREMENTmodel);
                    ExportDataToPreview(MEASUREMENTmodel);
                    this.MEASUREMENTmodel = MEASUREMENTmodel;
                }
            }                
        }
        /// <summary>
        /// Builds a query from the key box, the search view model and the ticked sensors, or
        /// returns null and marks the key box red when the key is empty.
        /// </summary>
        private MeasurementQueryModel SetQuery()
        {
            if (pwdBox.Password == "")
            {
                pwdBox.BorderBrush = Brushes.Red;
                return null;
            }
            MeasurementQueryModel query = new MeasurementQueryModel();
            try
            {
                //Get Query
                //KEY
                query.Key = pwdBox.Password;
                //Object
                query.Obj = SEARCHviewMODEL.Obj;
                //Tag
                query.Tag = SEARCHviewMODEL.Tag;
                //Sensors
                foreach (SensorViewModel sensor in lstvSensors.Items)
                {
                    if (sensor.Select)
                    {
                        // Tags are joined with a trailing comma, so ticked A and B give "A,B,".
                        // Appending to a null string works like appending to "", so the first tag
                        // needs no special case. With nothing ticked, Sensors is not set here at
                        // all.
                        query.Sensors += sensor.Tag + ",";
                    }
                }
                //Timerange

            
                if (!String.IsNullOrEmpty(SEARCHviewMODEL.TimerangeStart))
                {
                    // CheckDatetime throws on a string of another shape, and that exception goes
                    // through the catch below.
                    var startTime = CheckDatetime(SEARCHviewMODEL.TimerangeStart);
                    query.From = startTime;
                }
                if(!String.IsNullOrEmpty(SEARCHviewMODEL.TimerangeEnd))
                {
                    var endTime = CheckDatetime(SEARCHviewMODEL.TimerangeEnd);
                    query.To = endTime;
                }
                //Take
                query.Take = SEARCHviewMODEL.Take;
                // An emptied Take box becomes "0" through txtTake_TextChanged, and 0 is turned
                // into null here, so a zero take means no Take value in the query.
                if (query.Take == 0 && query.Take != null)
                    query.Take = null;
            }
            catch
            {
                // Clears the key on the partly built query before the exception goes on to
                // btnSearch_Click, which shows its message.
                query.Key = "";
                throw;
            }
            return query;
        }
        #endregion

        async private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Asks the shared client to cancel the running search; btnSearch_Click is still
            // awaiting it and reports what comes back.
            await CLIENT.CancelGetMeasurementsAsync(true);
        }

        /// <summary>
        /// Reads a month-first string such as "3/7/2020 4:05:09 PM" and swaps day and month into
        /// the exact format below. It needs seven parts after splitting on '/', ' ' and ':'. Fewer
        /// parts throw IndexOutOfRangeException, and parts that do not fit the format make
        /// ParseExact throw FormatException.
        /// </summary>
        private DateTime CheckDatetime(string convertDt)
        {
            char[] sep = { '/', ' ', ':' };
            string[] parse = convertDt.Split(sep);
            CultureInfo provider = CultureInfo.InvariantCulture;

            //Makes sure every part is atleast 2 digits long
            for (int i = 0; i < parse.Length; i++)
            {
                // Pads single digits to fit the two-digit format:
                // "3","7","2020","4","05","09","PM" become "03","07","2020","04","05","09","PM".
                if (parse[i].Length < 2)
                {
                    parse[i] = "0" + parse[i];
                }
            }

            // Continuing the example, this builds "07/03/2020 04:05:09 PM", which is read as dd/MM
            // and gives 7 March 2020 16:05:09.
            string dtConvert = parse[1] + "/" + parse[0] + "/" + parse[2] + " " + parse[3] + ":" + parse[4] + ":" + parse[5] + " " + parse[6];
            DateTime parsedDate = DateTime.ParseExact(dtConvert, "dd/MM/yyyy hh:mm:ss tt", provider);
            return parsedDate;
        }
        /// <summary>
        /// Keeps the end of the range after its start. A nullable with no value prints as "", so
        /// the two checks skip everything when either picker is empty. When To is at or before
        /// From, To is set to From plus one minute.
        /// </summary>
        private void DtpValuesChange(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            #region Code Explained
            if (string.IsNullOrEmpty((DtpFrom.Value).ToString()) == false)
            {
                if (string.IsNullOrEmpty(DtpTo.Value.ToString()) == false)
                {
                    //If time from has a bigger/same value as time end
                    if (DtpTo.Value <= DtpFrom.Value)
                    {
                        DateTime parsedDate = default(DateTime);
                        //Converts string to datetime
                        char[] splitArr = { '/', ' ' };
                        String[] SplitDateArr = SEARCHviewMODEL.TimerangeStart.Split(splitArr);
                        // Rebuilds TimerangeStart day-first, taking five parts split on '/' and '
                        // ' (month, day, year, time, AM/PM). The result is read day-first whatever
                        // the current culture.
                        String Dt1 = SplitDateArr[1] + "/" + SplitDateArr[0] + "/" + SplitDateArr[2] + " " + SplitDateArr[3] + " " + SplitDateArr[4];

                        // For example, TimerangeStart "3/7/2020 4:05:09 PM" splits into
                        // "3","7","2020","4:05:09","PM" and becomes "7/3/2020 4:05:09 PM". That
                        // parses to 7 March 2020 16:05:09, so To becomes 16:06:09.
                        parsedDate = DateTime.ParseExact(Dt1, "d/M/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

                        //Add one minute (Wanted behaviour)                            
                        parsedDate = parsedDate.AddMinutes(1);
                        DtpTo.Value = parsedDate; //>= DateTime
                    }
                }

            }
            #endregion
        }

        /// <summary>
        /// Flips Select on each selected sensor, so a double click on a ticked sensor unticks it.
        /// The enumerator is advanced exactly once per selected item.
        /// </summary>
        private void selectSensor(ListView lsv)
        {
            IEnumerator enumerator = lsv.SelectedItems.GetEnumerator();

            //Get all selected items
            for (int i = 0; i < lsv.SelectedItems.Count; i++)
            {
                enumerator.MoveNext();
                (enumerator.Current as SensorViewModel).Select = !(enumerator.Current as SensorViewModel).Select;
            }
        }

        private void PasswordKeyHandled(object sender, KeyEventArgs e)
        {
            // Enter is marked handled and moves focus to the object box instead of going on to the
            // key box.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                txtObject.Focus();
            }
        }

        /// <summary>
        /// Loads the selected saved query into the search inputs. All sensors are unticked first,
        /// so a double click with no selection still clears the ticks before returning.
        /// </summary>
        private void PopulateSearchInputs()
        {
            //Make sure sensros are unselected
            foreach (SensorViewModel sensor in lstvSensors.Items)
            {
                sensor.Select = false;
            }

            SavedQueryModel query = (SavedQueryModel)lstvQueries.SelectedItem;
            if (query == null)
                return;
            SEARCHviewMODEL.Tag = query.Tag;
            // int.Parse throws on a Take that is not an integer. Nothing here catches it, so it
            // ends in the dispatcher handler's message box with Tag already changed.
            SEARCHviewMODEL.Take = int.Parse(query.Take);
            SEARCHviewMODEL.Obj = query.Object;
            SEARCHviewMODEL.TimerangeStart = query.From;
            SEARCHviewMODEL.TimerangeEnd = query.To;
            // Rebinding makes the text boxes and pickers show the values just written to the view
            // model.
            SetSearchBindings();

            //Populate sensors
            string sensors = query.Sensors;
            char[] splitter = { ',' };
            // The saved string has the "A,B," form made by SaveQuery. The trailing comma gives an
            // empty last part, which only matches a sensor whose tag is empty.
            string[] arr = sensors.Split(splitter);
            foreach (SensorViewModel sensor in lstvSensors.Items)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    if (sensor.Tag == arr[i])
                    {
                        sensor.Select = true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the list contents with new, unticked view models, one per sensor. Errors are
        /// swallowed, so a null array, for instance, leaves the list cleared and empty.
        /// </summary>
        async private void PopulateSensorCollection(SensorModel[] sensors, ObservableCollection<SensorViewModel> collection)
        {
            try
            {
                collection.Clear();

                for (int i = 0; i < sensors.Length; i++)
                {
                    collection.Add(new SensorViewModel { Tag = sensors[i].Tag, Name = sensors[i].Name, Description = sensors[i].Description, Unit = sensors[i].Unit, Select = false });
                }
            }
            catch
            {
            }
        }
        async private void GetSensorsAndPopulateInListView(PasswordBox sender, ObservableCollection<SensorViewModel> collection)
        {
            try
            {
                // Fetches the sensors for the key in the given box; errors from the request are
                // swallowed here, and the list then keeps its previous contents.
                var sensors = await CLIENT.GetSensorsAsync(sender.Password);
                //Populate sensors inside listview (clears and sets required data)
                PopulateSensorCollection(sensors, collection);
            }
            catch (Exception e)
            {

            }
        }


        #endregion
        #region Clicks/Events
        //Clears all the fields
        private void ResetSearchInputs()
        {
            // Unticks all sensors and empties object, tag and both time strings; Take keeps its
            // value.
            foreach (SensorViewModel sensor in lstvSensors.Items)
            {
                sensor.Select = false;
            }

            SEARCHviewMODEL.Obj = "";
            SEARCHviewMODEL.Tag = "";
            SEARCHviewMODEL.TimerangeEnd = "";
            SEARCHviewMODEL.TimerangeStart = "";

            //Make sure changes is reflected
            SetSearchBindings();
        }
        //Select Sensor On Double Click
        private void lstvSensors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListView lsv = sender as ListView;

            // Only a double click made with the left button pressed toggles the selected sensors.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                selectSensor(lsv);
            }
        }

        //Marks an empty key
        private void pwdBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // An empty key is marked red, the same rule SetQuery applies before refusing to build
            // a query.
            if (pwdBox.Password == "")
            {
                pwdBox.BorderBrush = Brushes.Red;
            }
            else
            {
                pwdBox.BorderBrush = Brushes.LightGray;
            }
        }

        //If txtbox 'Take' contains no value, set value to zero
        private void txtTake_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied box becomes "0", which the binding passes on to Take, and SetQuery treats
            // 0 as no limit. Setting Text here raises TextChanged again, and the second call finds
            // "0" and stops.
            if ((e.Source as TextBox).Text == "")
            {
                (e.Source as TextBox).Text = "0";
            }
        }

        //-- Calls appropriate method
        #region Event Handlers
        //Key Down event handler
        private void pwdBox_KeyDown(object sender, KeyEventArgs e)
        {
            PasswordKeyHandled(sender, e);
        }
        private void DtpFrom_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            DateTimePicker dtp = sender as DateTimePicker;
            // Back or Delete clears the whole value through deleteDatetime; the key itself is not
            // marked handled.
            deleteDatetime(dtp,key);
        }
        private void DtpTo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            DateTimePicker dtp = sender as DateTimePicker;
            deleteDatetime(dtp, key);
        }
        #endregion

        private void deleteDatetime(DateTimePicker dtp, Key key)
        {
            if (checkIfKeyIsBackOrDelete(key))
            {
                deleteDatetimeValue(dtp);
            }
        }
        private bool checkIfKeyIsBackOrDelete(Key key)
        {
            bool correctKey = false;
            if (key == Key.Back || key == Key.Delete)
            {
                correctKey = true;
            }
            return correctKey;
        }
        private void deleteDatetimeValue(DateTimePicker dtp)
        {
            // A null value prints as "", so DtpValuesChange then skips its range check.
            dtp.Value = default(DateTime?);
        }

        //Handles timerange
        private void DtpFrom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DtpValuesChange(sender, e);
        }
        //Handles timerange
        private void DtpTo_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            DtpValuesChange(sender, e);
        }
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            ResetSearchInputs();
        }

        //Loads the sensors of the given key
        private void pwdBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                GetSensorsAndPopulateInListView(sender as PasswordBox, SENSORexportCOLLECTION);
            }
            catch (Exception)
            {
            }
        }

        #region Searching
        /// <summary>
        /// The button stays disabled and the bar spins until the search ends. Both the normal path
        /// and the error path reach the two lines at the end that restore them.
        /// </summary>
        async private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ProgressBarSearch.IsIndeterminate = true;
                btnSearch.IsEnabled = false;
                MeasurementQueryModel query = SetQuery();
                await SearchData(query);
            }
            catch (Exception exc)
            {
                ProgressBarSearch.IsIndeterminate = false;
                string type = exc.GetType().Name;
                // Exceptions are told apart by type name: a CancelledException gets an exclamation
                // box titled "Cancelled", and anything else gets an error box.
                if (type == "CancelledException")
                    MessageBox.Show(exc.Message, "Cancelled", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                else
                    MessageBox.Show(exc.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            btnSearch.IsEnabled = true;
            ProgressBarSearch.IsIndeterminate = false;
        }
        #endregion

        private void lstvQueries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PopulateSearchInputs();
        }

        #region Save Query
        private void SaveQuery()
        {
            // The main window is disabled while the dialog is open. A cancelled dialog saves nothing.
            this.IsEnabled = false;
            // The window is disabled while the name dialog is open and enabled again on both
            // answers; a cancelled dialog saves nothing.
            SaveLoadQueries save = new SaveLoadQueries();
            string BookMarkString = "";
            //Menu 
            SaveWindow popup = new SaveWindow();
            bool? isTrue = popup.ShowDialog();
            if (isTrue == true && isTrue != null)
            {
                BookMarkString = popup.ResponseText;
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = true;
                return;
            }
            //Get all sensors that were selected
            string sensors = "";
            // Ticked sensors are joined with a trailing comma, as in SetQuery, which is the form
            // PopulateSearchInputs splits.
            foreach (SensorViewModel sensor in lstvSensors.Items)
            {
                if (sensor.Select)
                {
                    sensors += sensor.Tag + ",";
                }
            }
            // Stores the current search and export settings under the typed name, then reloads the
            // list from storage so that it shows the new entry.
            save.SaveQuery(SEARCHviewMODEL, EXPORTmodel, BookMarkString, sensors);

            SaveLoadQueries load = new SaveLoadQueries();
            lstvQueries.ItemsSource = load.SavedQueriesToListView();
        }
        #endregion
        #region Delete query
        private void DeleteQuery(object sender, KeyEventArgs e)
        {
            SaveLoadQueries delete = new SaveLoadQueries();
            // SelectedIndex is -1 when nothing is selected, and it is passed on unchanged; the
            // list is reloaded afterwards.
            int index = lstvQueries.SelectedIndex;
            delete.DeleteSelectedQuery(index);

            lstvQueries.ItemsSource = delete.SavedQueriesToListView();
        }
        private void lstvQueries_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete opens a confirmation first, and only a confirmed dialog removes the
                // query.
                ConfirmWindow deletePopup = new ConfirmWindow();
                bool? popup = deletePopup.ShowDialog();
                if (popup == true && popup != null)
                {
                    DeleteQuery(sender, e);
                }
            }
        }
        #endregion

        #region cmb Datetimeformat/txtbox Average changed (events)
        //Eventhandler Dateformat changes
        private void cmbDatetimeFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DatetimeFormatChanges();
        }
        //Eventhandler Average changed
        private void txtAverage_TextChanged(object sender, TextChangedEventArgs e)
        {
            AverageChanges();
        }
        #endregion
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveQuery();
        }
        #region Preview
        /// <summary>
        /// Rebuilds the preview grid from model with the current export settings. newExport is
        /// passed straight to GetModel: AverageChanges passes false, and the other callers use the
        /// default true. Columns are cleared and rebuilt because the new rows may have different
        /// members.
        /// </summary>
        private void ExportDataToPreview(MeasurementModel[] model, bool newExport = true)
        {
            ObservableCollection<PreviewModel> PREVIEWmodel = new ObservableCollection<PreviewModel>();

            if (newExport)
            {
                PREVIEWmodel = PREVIEWSETTER.GetModel(model, EXPORTmodel, true);
            }
            else
            {
                PREVIEWmodel = PREVIEWSETTER.GetModel(model, EXPORTmodel, false);
            }
            

            //Clear the previous collection
            PREVIEWcollection.Clear();

            //Makes collection of preview model, must be sorted if in desceding mode
            PREVIEWcollection = PREVIEWSETTER.SetPreviewCollection(PREVIEWmodel, model);

            #region Binding the collection to the xaml
            // The field was replaced above, so the grid has to be pointed at the new collection.
            // Clearing the old one first empties whatever the grid showed before.
            DgPreview.ItemsSource = PREVIEWcollection;
            //Reset columns
            DgPreview.Columns.Clear();

            EventArgs e = new EventArgs();
            AutoGeneratedColumns(DgPreview, e);

            #endregion
        }

        #region Preview-Parsing-Selecting Dynamic/DynamicDictionary from DataGrid
        //Used in Preview, Both Parse and Import-To-System
        #region Preview
        private void AutoGeneratedColumns(object sender, EventArgs e)
        {
            // Builds one text column per member of the first row, each named after the member and
            // bound TwoWay to it. An empty source, or a first item that is not a DynamicObject,
            // leaves the grid with no columns. Members that only later rows have get no column.
            DataGrid SENDER = sender as DataGrid;

            var item = SENDER.ItemsSource.Cast<object>().FirstOrDefault() as DynamicObject;
            if (item == null)
            {
                return;
            }

            var properties = item.GetDynamicMemberNames();

            Binding binding = new Binding();

            foreach (var property in properties)
            {
                binding = new Binding();
                binding.Path = new PropertyPath(property);
                binding.Mode = BindingMode.TwoWay;
                binding.NotifyOnSourceUpdated = true;
                // The header is the member name, which DgPreview_Sorting compares with "Timestamp"
                // and which the rename and delete menus read back from the header.
                SENDER.Columns.Add(new DataGridTextColumn() { Header = property, Binding = binding });
            }
        }
        #endregion
        #region Parse
        
        private void GenerateColumn(object sender)
        {
            // Replaces the first column's header template with a TextBlock reading "New Header";
            // on a grid with no columns, indexing the first column throws.
            DataGrid dataGrid = sender as DataGrid;

            DataTemplate templ = new DataTemplate();

            templ.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
            templ.VisualTree.SetValue(TextBlock.TextProperty, "New Header");
            dataGrid.Columns[0].HeaderTemplate = templ;
        }
        #endregion
        #endregion

        #endregion

        #region Export controlls

        //Write To file
        private void Export()
        {
            try
            {
                // On the first export, or after a successful one, the flag is false, so the user
                // is asked before overwriting. Answering Yes sets the flag and calls Export again,
                // and that call writes. A write that returns false shows nothing and leaves the
                // flag true, so the next try writes without asking.
                if(HasUserChangedTheFilenameAfterWriting)
                {
                    WriteToFile write = new WriteToFile();
                    if (write.WriteCsvFile(MEASUREMENTmodel, EXPORTmodel))
                    {
                        MessageBox.Show("File: " + EXPORTmodel.Filename + " exported successfully!", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        HasUserChangedTheFilenameAfterWriting = false;
                    }
                    
                }else
                {
                    if(MessageBoxResult.Yes == MessageBox.Show("You are about to override " + EXPORTmodel.Filename+". Do you wish to proceed?", "Notice", MessageBoxButton.YesNo, MessageBoxImage.Question))
                    {
                        HasUserChangedTheFilenameAfterWriting = true;
                        Export();
                    }
                }
                
            }
            catch (Exception e)
            {
                // Errors from writing, including those from the repeated call, end here with their
                // message.
                MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        //Sets save-directory
        private void SelectDirectory()
        {
            txtBrowse.DataContext = EXPORTmodel;
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "CSV Files (*.csv)|*.csv|All files (*.*)|*.*";
            fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (fileDialog.ShowDialog() == true)
            {
                //A file was chosen
                string fn = fileDialog.FileName;
                // Splits the chosen path on backslashes. Every part but the last forms the
                // directory, and the last is the file name: "D:\out\data.csv" gives "D:\out" and
                // "data.csv".
                string[] spl = fn.Split('\\');
                int lgth = spl.GetLength(0);
                string filepath = "";
                string filename = "";

                for (int i = 0; i < lgth; i++)
                {
                    if (i == 0)
                    {
                        filepath = spl[i];
                    }
                    else if (i != (lgth - 1))
                    {
                        filepath += '\\' + spl[i];
                    }
                    else
                    {
                        filename = spl[i];
                    }
                }
                //If user changes the directory, they will also change the filename
                try
                {
                    // The flag is set only after SetFilename and SetDirectory both succeed; if
                    // either throws, its message is shown and the flag keeps its old value.
                    EXPORTmodel.overWrite = true;
                    EXPORTmodel.SetFilename(filename);
                    EXPORTmodel.SetDirectory(filepath);
                    txtBrowse.Text = EXPORTmodel.FileDirectory + "\\" + EXPORTmodel.Filename;
                    HasUserChangedTheFilenameAfterWriting = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        //Gets datetime format from combo box
        private void DatetimeFormatChanges()
        {
            // SelectedValue is the chosen PossibleFormat string because SelectedValuePath names
            // that property. With no selection it is null, and ToString throws. The preview is
            // rebuilt only once a search has filled MEASUREMENTmodel.
            string selectedDT = cmbDatetimeFormat.SelectedValue.ToString();
            EXPORTmodel.SetDatetimeFormat(selectedDT);
            if (MEASUREMENTmodel != null)
            {
                ExportDataToPreview(MEASUREMENTmodel);
            }
        }
        
        //Average -if (timestamp2 - timestamp1 < size) average (timestamp1, timestamp2)
        private void AverageChanges()
        {
            string average = txtAverage.Text;
            int number;
            //If string converts to int
            if (average.Length > 0)
            {
                // Only text that parses as an int changes the average: "15" sets Average to 15 and
                // rebuilds the preview with newExport false, while empty or non-integer text such
                // as "1.5" keeps the old value.
                if (int.TryParse(average, out number))
                {
                    EXPORTmodel.Average = number;
                    //If modell available
                    if (MEASUREMENTmodel != null)
                    {
                        ExportDataToPreview(MEASUREMENTmodel, false);
                    }
                }
            }
        }

        //Sets all possible datetime formats
        private void SetPossibleDatetimeFormats()
        {
            // The en-US patterns are used whatever the machine's culture is.
            CultureInfo culture = CultureInfo.GetCultureInfo("en-US");
            string[] DTformats = culture.DateTimeFormat.GetAllDateTimePatterns();

            // Added before the culture patterns, so it is index 0 and the format selected at
            // start; the escaped colons are literal, and zzz writes the UTC offset.
            DATETIMEFORMATCOLLECTION.Add(new PossibleDatetimeFormats { PossibleFormat = "yyyy-MM-ddTHH\\:mm\\:ss.zzz" });

            foreach (string format in DTformats)
            {
                DATETIMEFORMATCOLLECTION.Add(new PossibleDatetimeFormats { PossibleFormat = format });
            }
        }
        #region Buttons
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            SelectDirectory();
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            Export();
        }
        #endregion
        //Generic handler exception
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show("An unhandled exception just occurred: " + e.Exception.Message, "Exception Sample", MessageBoxButton.OK, MessageBoxImage.Warning);
            // Marking the exception handled keeps the application running after the message box.
            e.Handled = true;
        }

        #region Descending order for preview/export
        private void DgPreview_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //If viewable column is Date
            if((string)e.Column.Header == "Timestamp")
            {
                // Only the Timestamp column affects the stored data: each sort click on it
                // reverses MEASUREMENTmodel, so later previews and exports follow the toggled
                // order. On the first click the direction is set to Ascending in code. With no
                // search done yet the array is null, and Reverse throws.
                if (e.Column.SortDirection == null)
                {
                    e.Column.SortDirection = ListSortDirection.Ascending;
                    Array.Reverse(MEASUREMENTmodel);
                }
                else
                {
                    Array.Reverse(MEASUREMENTmodel);
                }
            }
        }
        #endregion

        #endregion


        #region Parse Controls
        /// <summary>
        /// Parses Datagrid
        /// </summary>
        private void btnParse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The raw text box and the yes/no header choice are copied into the view model
                // before either parse reads it.
                PARSEviewMODEL.RawData = txtRawData.Text;
                PARSEviewMODEL.DataHeader = rdbDataYes.IsChecked == true;
                ParseData parse = new ParseData();
                // Both collections are parsed from the same view model. The dynamic rows are shown
                // in the grid, and the dictionaries are edited behind them and uploaded.
                PARSEDcollectionDYNAMIC = parse.ParseDynamic(PARSEviewMODEL);
                PARSEDcollectionDICTIONARY = parse.ParseDictionary(PARSEviewMODEL);
                // The new grid shows the parsed headers, so earlier renames are dropped.
                CHANGEDheaders = new Dictionary<string, string>();

                DataGridParsedData.ItemsSource = PARSEDcollectionDYNAMIC;
                //Reset columns
                DataGridParsedData.Columns.Clear();

                EventArgs evArgs = new EventArgs();

                // The grid's columns come from the members of the first parsed row.
                AutoGeneratedColumns(DataGridParsedData, evArgs);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region Copy The Selected Data From ListView
        //Copy Sensors from ListView -method using same order as was in the listview
        private void copy_selected(ListView lv, ObservableCollection<SensorViewModel> collection)
        {
            // Copies the tags of the selected sensors, one per line, in the order of the
            // collection rather than the order of selection: selecting C and then A in a list A,
            // B, C copies "A" and then "C".
            if (lv.SelectedItems.Count != 0)
            {
                //Get all selected items
                Collection<SensorViewModel> selectedSensors = new Collection<SensorViewModel>();
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < lv.SelectedItems.Count; i++)
                {
                    selectedSensors.Add((SensorViewModel)lv.SelectedItems[i]);
                }

                //Build string
                foreach (SensorViewModel item in collection)
                {
                    if (selectedSensors.Contains(item))
                    {
                        sb.AppendLine(item.Tag.ToString());
                    }
                }
                //Fix for COM exception
                try
                {
                    // A clipboard that cannot be opened throws COMException, and the user is then
                    // told to try again.
                    System.Windows.Clipboard.SetData(DataFormats.Text, sb.ToString());
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    MessageBox.Show("Sorry, unable to copy surveys to the clipboard. Try again.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        #endregion

        #region Sorting of the dataGrid inside "Capture Data"


        private void DataGridParsedData_Sorting(object sender, DataGridSortingEventArgs e)
        {
        }
        #endregion

        #region Save Data To The Database

        // Structure: Get data from Dictionary->Parse to MeasurementModel->POST::Measurement/Create

        private async void btnDataSave_Click(object sender, RoutedEventArgs e)
        {
            //First change all headers if they are
            try
            {
                ProgressBarSaveData.IsIndeterminate = true;
                btnDataSave.IsEnabled = false;
                // Each row is copied into a new dictionary. The renames below change rows in
                // place, and swapping this copy back into the field undoes them.
                ObservableCollection<Dictionary<string, string>> ColDic = new ObservableCollection<Dictionary<string, string>>(PARSEDcollectionDICTIONARY.Select(row => new Dictionary<string, string>(row)));
                Dictionary<string,string>.KeyCollection keyColl = CHANGEDheaders.Keys;

                #region Renaming previous dictionary collection keys according to "changed keys" list
                // Each recorded rename is applied to every row. On failure the field is pointed at
                // ColDic, a copy taken before, so changes already made are undone.
                foreach (string key in keyColl)
                {
                    // RenameKeysFromCollection returns false when a row already has the new name,
                    // and also when there are no rows at all, so any recorded rename on an empty
                    // grid ends here as well.
                    if(RenameKeysFromCollection(PARSEDcollectionDICTIONARY, key, CHANGEDheaders[key]) == false)
                    {
                        PARSEDcollectionDICTIONARY = ColDic;
                        throw new Exception("For some unkown reason we couldn't make the data valid. Try to start over!");
                    }
                }
                // Make sure the changed keys list is reset properly
                CHANGEDheaders = new Dictionary<string, string>();
                #endregion

                //Then make the measurementPackage
                //Collection values to measurement model and package
                MeasurementPackage package = makeMeasurementPackage(PARSEDcollectionDICTIONARY);
                // The dictionaries now carry the new names and the map has been cleared, so
                // pressing Save again does not rename twice. makeMeasurementPackage throws on an
                // empty key, which lands in the catch below.
                if (package != null)
                {
                    SaveResult measurementPackage = await SaveData(package);
                    // A false Success gives only a general failure message; nothing else from the
                    // result is shown.
                    if (measurementPackage.Success)
                    {
                        MessageBox.Show("Data Saved Successfully!", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        MessageBox.Show("Operation Failed!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    //Returns null
                    MessageBox.Show("Operation Failed!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                // Cancellation is told apart by type name, as in btnSearch_Click; the button and
                // the bar are restored after this block on both paths.
                ProgressBarSaveData.IsIndeterminate = false;
                string type = ex.GetType().Name;
                if (type == "CancelledException")
                    MessageBox.Show(ex.Message, "Cancelled", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                else
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }


            btnDataSave.IsEnabled = true;
            ProgressBarSaveData.IsIndeterminate = false;
        }

        /// <summary>
        /// Builds the upload from the dictionaries and puts the key from pwdDataBox on it. An empty
        /// key throws, and so does any error while building. Because the key is set on the package
        /// before it is returned, a value that does come back is never null.
        /// </summary>
        private MeasurementPackage makeMeasurementPackage(ObservableCollection<Dictionary<string, string>> ParsedCollectionDic)
        {
            MeasurementPackage package = null;

            #region Interprets dictionary into MeasurementModel[] and sets the key to package
            try
            {
                if (String.IsNullOrEmpty(pwdDataBox.Password))
                {
                    throw new Exception("Key is not set!");
                }
                //Create parser
                PARSEDATA = new ParseData();
                //Make package
                MeasurementPackage packageCollection = PARSEDATA.MakeMeasurementPackageAsync(ParsedCollectionDic);
                //Set Password to package
                packageCollection.Key = pwdDataBox.Password;
                //Return package
                package = packageCollection;
            }
            catch (Exception ex)
            {
                //throw exception to trycatch in btnsave
                throw ex;
            }
            #endregion

            return package;
        }

        async private Task<SaveResult> SaveData(MeasurementPackage package)
        {
            SaveResult response = new SaveResult();
            try
            {
                // Exceptions from the upload, a cancellation among them, go on to
                // btnDataSave_Click, which shows them.
                response = await CLIENT.SendMeasurementPackageAsync(package);
            }
            catch (Exception e)
            {

                throw e;
            }
            
            return response;
        }

        #endregion
        private void pwdDataBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same as pwdBox_LostFocus, but fills the import tab's list; request errors are
                // swallowed inside GetSensorsAndPopulateInListView.
                GetSensorsAndPopulateInListView(sender as PasswordBox, SENSORimportCOLLECTION);
            }
            catch (Exception ex)
            {
            }
            
        }

        #endregion

        #region Find Parent
        //Find parent from child
        public T GetVisualParent<T>(object childObject) where T : Visual
        {
            // Climbs the visual tree until it meets a T, returning the object itself if it already
            // is one. It returns null when the object is not a DependencyObject or when no
            // ancestor is a T.
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }
        #endregion

        #region Context Delete, Rename, Delete selected rows

        private void MenuItemDelete_Click(object sender, RoutedEventArgs e)
        {
            // The column header the context menu was opened on; it is null when the menu item's
            // CommandParameter is not that ContextMenu.
            DataGridColumnHeader placementTarget = GetMenuItemsPlacementTarget(sender, e);
            if (placementTarget != null)
            {
                DataGridColumn target = placementTarget.Column;
                string header = placementTarget.Column.Header.ToString();
                // A renamed column is still under its original header in the dictionaries, and its
                // rename is dropped so that Save data does not bring the column back.
                string original = CHANGEDheaders.FirstOrDefault(t => t.Value == header).Key;
                // FirstOrDefault yields a default pair whose Key is null when no entry has this
                // header as its new name, so null means the column was never renamed.
                if (original != null)
                {
                    CHANGEDheaders.Remove(original);
                    header = original;
                }
                DeleteKeysFromCollection(PARSEDcollectionDICTIONARY, header);
                // Only the dictionaries and the grid column lose the field; the dynamic rows keep
                // their member, which no longer has a column.
                DeleteColumn(DataGridParsedData, target);
            }
            else
                MessageBox.Show("Couldn't remove selected column!", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        //Get the parent object of the object which called the event
        private DataGridColumnHeader GetMenuItemsPlacementTarget(object sender, RoutedEventArgs e)
        {
            // Expects the ContextMenu to be passed as the menu item's CommandParameter, with its
            // PlacementTarget being a column header; any other arrangement returns null.
            DataGridColumnHeader dataGridColumnHeader = null;
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                ContextMenu contextMenu = menuItem.CommandParameter as ContextMenu;
                if (contextMenu != null)
                {
                    dataGridColumnHeader = contextMenu.PlacementTarget as DataGridColumnHeader;
                }
            }
            return dataGridColumnHeader;
        }

        //Delete column from dictionary collection
        private void DeleteKeysFromCollection(ObservableCollection<Dictionary<string, string>> sender, string key)
        {
            // The exact type comparison passes only for this collection type itself. Removing a
            // key that a row lacks leaves that row unchanged.
            if(sender.GetType() == typeof(ObservableCollection<Dictionary<string, string>>))
            {
                ObservableCollection<Dictionary<string, string>> collection = sender as ObservableCollection<Dictionary<string, string>>;
                foreach (Dictionary<string, string> dictionary in collection)
                {
                    dictionary.Remove(key);
                }
            }
        }
        //Rename key(columnheader) from dictionary collection -If headers exist already, send action to failure
        private bool RenameKeysFromCollection(ObservableCollection<Dictionary<string, string>> sender, string key, string newKey)
        {
            // Renames key to newKey in every row and keeps the value; a row without key gets
            // newKey with a null value. It stops at the first row that already has newKey, after a
            // warning, leaving earlier rows renamed. With no rows it returns false.
            bool success = false;
            
            if (sender.GetType() == typeof(ObservableCollection<Dictionary<string, string>>))
            {
                ObservableCollection<Dictionary<string, string>> collection = sender as ObservableCollection<Dictionary<string, string>>;
                string keyValue;
                Dictionary<string, string>.KeyCollection Dickeys;
                foreach (Dictionary<string, string> dictionary in collection)
                {
                    dictionary.TryGetValue(key, out keyValue);
                    Dickeys = dictionary.Keys;

                    //Checks if given key doesn't exist
                    if (!Dickeys.Any(t => t == newKey))
                    {
                        dictionary.Add(newKey, keyValue);
                        dictionary.Remove(key);
                        success = true;
                    }else
                    {
                        MessageBox.Show("Header " + newKey + " already exists!", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
                        success = false;
                        break;
                    }
                }
            }
            return success;
        }

        //Deletes datagrid column
        private void DeleteColumn(DataGrid dg, DataGridColumn column)
        {
            try
            {
                dg.Columns.Remove(column);
            }
            catch (Exception e)
            {
                MessageBox.Show("Couldn't remove " + column + " column", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            
        }

        //Renames datagrid column
        private void RenameColumn(DataGridColumn column, string header)
        {
            try
            {
                column.Header = header;
            }
            catch (Exception e)
            {
                MessageBox.Show("Couldn't rename " + column + " column", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            
        }

        /// <summary>
        /// Key is the column's current header. If that header is already the new name of a recorded
        /// rename, the entry is updated so the map keeps parsed name to latest name: renaming
        /// "col1" to "Tag" stores col1→Tag, and renaming "Tag" to "Note" turns it into col1→Note.
        /// Otherwise a new entry is added.
        /// </summary>
        private bool AddToDictionary (Dictionary<string,string> Dic, string Key, string Value)
        {
            bool response = false;
            //If Previously made changes to values are found, make changes to that instead

            if (Dic.ContainsValue(Key))
            {
                // The update writes to CHANGEDheaders directly, which is the dictionary every
                // caller passes as Dic.
                Dictionary<string, string>.KeyCollection keyColl = CHANGEDheaders.Keys;
                foreach (string key in keyColl)
                {
                    if(CHANGEDheaders[key] == Key)
                    {
                        CHANGEDheaders[key] = Value;
                        response = true;
                        // The loop ends right after the assignment, so the key enumeration does
                        // not continue over a dictionary that has just changed.
                        break;
                    }

                }
            }else
            {
                //Add current value and key inside dictionary
                CHANGEDheaders.Add(Key, Value);
                response = true;
            }


            return response;
        }

        //Main method
        private void setNewnameForColumn(object sender, RoutedEventArgs e, Dictionary<string,string> Dic, string menuItem = "")
        {
            try
            {
                DataGridColumnHeader placementTarget = GetMenuItemsPlacementTarget(sender, e);
                string newHeader = "";
                //If items are left unspecified - Put a window producer
                if(menuItem == "")
                {
                    // With no fixed name the user types one. A cancelled dialog returns "", which
                    // skips everything below.
                    newHeader = WriteNewHeader();
                }else
                {
                    newHeader = menuItem;
                }

                if (newHeader != "" && String.IsNullOrEmpty(newHeader) == false)
                {
                    if (placementTarget != null && placementTarget.GetType() == typeof(DataGridColumnHeader))
                    {
                        DataGridColumn target = placementTarget.Column;
                        //Old key for dictionary key
                        string header = placementTarget.Column.Header.ToString();

                        ObservableCollection<DataGridColumn> coll = DataGridParsedData.Columns;

                        //check if new header is not set to another column
                        if(coll.All(t => t.Header.ToString() != newHeader))
                        {
                            if (AddToDictionary(Dic, header, newHeader))
                            {
                                // Only the header text changes; the column's binding path stays
                                // the parsed member name, so the cells keep showing their data.
                                RenameColumn(target, newHeader);
                            }
                            else
                            {
                                MessageBox.Show("Couldn't rename selected column", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }else
                        {
                            MessageBox.Show("Column " + newHeader + " already exists!", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        
                    }
                    else
                    {
                        MessageBox.Show("Couldn't rename selected column", "Failure", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception excep)
            {
                MessageBox.Show(excep.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
        }

        private string WriteNewHeader()
        {
            // The window is disabled while the dialog is open and enabled again on both answers; a
            // cancelled dialog returns "".
            this.IsEnabled = false;
            string headerName = "";
            //Menu 
            SaveWindow popup = new SaveWindow("Set column window", "Ok", "Set new column name");
            bool? isTrue = popup.ShowDialog();
            if (isTrue == true && isTrue != null)
            {
                headerName = popup.ResponseText;
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = true;
            }

            return headerName;
        }

        private void menuItemRename_Click(object sender, RoutedEventArgs e)
        {
            // A free-text rename; the menu items below offer fixed names that go through the same
            // checks.
            setNewnameForColumn(sender, e, CHANGEDheaders);
        }

        private void menuItemTimestamp_Click(object sender, RoutedEventArgs e)
        {

            // Each of these fixed names is refused if any column already carries it.
            setNewnameForColumn(sender, e, CHANGEDheaders, "Timestamp");
        }

        private void menuItemObject_Click(object sender, RoutedEventArgs e)
        {
            setNewnameForColumn(sender, e, CHANGEDheaders, "Object");
        }

        private void menuItemTag_Click(object sender, RoutedEventArgs e)
        {
            setNewnameForColumn(sender, e, CHANGEDheaders, "Tag");
        }

        private void menuItemNote_Click(object sender, RoutedEventArgs e)
        {
            setNewnameForColumn(sender, e, CHANGEDheaders, "Note");
        }

        private void menuItemLocation_Click(object sender, RoutedEventArgs e)
        {
            setNewnameForColumn(sender, e, CHANGEDheaders, "Location");
        }
        #endregion

        #region DataGrid preview controlls

        //Keydown eventhandler inside Parsed Data DataGrid
        private void DataGridParsedData_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        private void ParsedDataGrid_PreviewDeleteCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only DataGrid.DeleteCommand is acted on. Setting Handled stops the grid's own
                // delete. It is left unset when the user confirms and all rows were matched, and
                // also when an exception is caught below.
                if (e.Command == DataGrid.DeleteCommand)
                {
                    var result = MessageBox.Show("Are you sure you want to delete?", "Please confirm.", MessageBoxButton.YesNo);
                    if (result != MessageBoxResult.Yes)
                    {
                        // If user doesn't want to delete the item... Cancel event.
                        e.Handled = true;
                    }
                    else if (!deleteDictionaryFromCollection(sender, e))
                    {
                        // The grid keeps the rows too, so that it shows what Save data uploads.
                        e.Handled = true;
                        MessageBox.Show("Couldn't successfully delete all the rows", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Finds each selected row's dictionary by comparing every dynamic member as a string. It
        /// removes the matches from both collections only after all of them are found. Each selected
        /// row takes one dictionary not yet taken, so of identical rows the first ones are removed.
        /// </summary>
        private bool deleteDictionaryFromCollection(Object sender, ExecutedRoutedEventArgs e)
        {
            bool success = false;
            try
            {
                DataGrid dataGrid = (DataGrid)sender;
                //For objects
                List<BindableDynamicDictionary> itemCollectionDynamic = new List<BindableDynamicDictionary>();

                //For dictionaries
                List<Dictionary<string, string>> itemCollectionDictionary = new List<Dictionary<string, string>>();
                

                //All items need to be selected in cell, not rows! (Else, no need for validations)
                foreach (var item in dataGrid.SelectedItems)
                {
                    // The as-cast gives null for a selected item that is not a
                    // BindableDynamicDictionary, and that null then throws at
                    // GetDynamicMemberNames; the exception is rethrown to the handler.
                    itemCollectionDynamic.Add(item as BindableDynamicDictionary);
                }

                int count = 0;
                IEnumerable<string> properties;
                int i;

                string dictValue;
                object dynamicValue;
                //Get items from selection
                foreach (BindableDynamicDictionary model in itemCollectionDynamic)
                {
                    properties = model.GetDynamicMemberNames();
                    // i is the member count of the selected row. A dictionary matches when all i
                    // values compare equal as strings; they are checked in member order, and the
                    // check stops at the first difference.
                    i = properties.Count();
                    foreach (Dictionary<string, string> item in PARSEDcollectionDICTIONARY)
                    {
                        if (itemCollectionDictionary.Contains(item))
                        {
                            continue;
                        }
                        int j = 0;
                        foreach (string property in properties)
                        {
                            item.TryGetValue(property, out dictValue);
                            dynamicValue = model[property];
                            // A member the dictionary lacks leaves dictValue null, which does not
                            // equal the string from ToString, so that dictionary does not match. A
                            // null member value throws at ToString.
                            if (dictValue == dynamicValue.ToString())
                            {
                                j++;
                                if (j == i)
                                {
                                    itemCollectionDictionary.Add(item);
                                    count++;
                                    // count reaches the number of selected rows only while the
                                    // last one is matched, because each selected row takes at most
                                    // one dictionary. The dictionaries are removed before the
                                    // dynamic rows, so a failure on the grid side leaves the
                                    // dictionaries already changed, as that exception's message
                                    // says.
                                    if (itemCollectionDynamic.Count == count)
                                    {
                                        // Returns true only when every selected row was matched.
                                        // Otherwise nothing is removed, and the delete handler
                                        // stops the grid's own delete too.
                                        if (deleteFromCollection(itemCollectionDictionary, PARSEDcollectionDICTIONARY) && deleteFromCollection(itemCollectionDynamic, PARSEDcollectionDYNAMIC))
                                        {
                                            success = true;
                                            
                                        }
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // A dictionary taken for this selected row, or a completed removal, ends
                        // the search through the dictionaries.
                        if (success || itemCollectionDictionary.Contains(item))
                        {
                            break;
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            return success;
        }

        //Deletes all the rows from collection & new observablecollection that were inside (and selected) the delete object (that iterates trough collection which ones to delete)
        private bool deleteFromCollection(List<Dictionary<string, string>> Delete, ObservableCollection<Dictionary<string, string>> From)
        {
            // Removes each listed dictionary by Equals, which for Dictionary means the same
            // instance, so rows with equal content stay distinct. The first one not found throws
            // with its 1-based position, such as "Failed to delete 3. selected row". Any call that
            // returns gives true, an empty list included.
            bool success = false;
            int i = 0;
            foreach (Dictionary<string, string> dic in Delete)
            {
                if (From.Remove(dic))
                {
                    i++;
                }
                else
                {
                    i++;
                    throw new Exception("Failed to delete " + i + ". selected row");
                }

            }
            if (i == Delete.Count)
            {
                success = true;
            }
            return success;
        }
        private bool deleteFromCollection(List<BindableDynamicDictionary> Delete, ObservableCollection<BindableDynamicDictionary> From)
        {
            // Same steps for the grid's rows, compared by BindableDynamicDictionary's own Equals.
            bool success = false;
            int i = 0;
            foreach (BindableDynamicDictionary dic in Delete)
            {
                if (From.Remove(dic))
                {
                    i++;
                }
                else
                {
                    i++;
                    throw new Exception("Failed to delete " + i + ". selected row from view, but affects will be shown if you SAVE DATA!");
                }

            }
            if (i == Delete.Count)
            {
                success = true;
            }
            return success;
        }

        #region Cancel Data Save async
        private async void btnCancelSaving_Click(object sender, RoutedEventArgs e)
        {
            await CLIENT.CancelSendMeasurementPackageAsync(true);
        }
        #endregion

        #region Validate Changes Inside Parsed Data Model
        /// <summary>
        /// Copies a committed cell edit into the matching dictionary. The header of the current
        /// cell names the field, and when no member of the row has that name, the column was
        /// renamed and the name is mapped back through CHANGEDheaders. The target is the first
        /// dictionary whose other members all equal the row's values: for a row with Tag "A" and
        /// Value "1" and the Value cell edited, the first dictionary with Tag "A" receives the new
        /// text.
        /// </summary>
        private bool ChangeParseDicValues(Object sender, RoutedEventArgs e)
        {
            bool success = false;
            try
            {
                var textbox = e.OriginalSource as TextBox;
                var source = e.Source;
                var sen = source as DataGrid;
                BindableDynamicDictionary dynmodel = sen.CurrentItem as BindableDynamicDictionary;
                
                DataGridCellInfo cur = sen.CurrentCell;
                string header = cur.Column.Header.ToString();

                IEnumerable<string> props = dynmodel.GetDynamicMemberNames();
                // count includes the edited member, so count - 1 other members must match. A row
                // with a single member can therefore never match, and the method returns false.
                int count = props.Count();
                bool breakLoop = false;

                if(props.All(t => t != header))
                {
                    if (CHANGEDheaders.ContainsValue(header))
                    {
                        Dictionary<string, string>.KeyCollection keyColl = CHANGEDheaders.Keys;
                        foreach (string key in keyColl)
                        {
                            if (CHANGEDheaders[key] == header)
                            {
                                header = key;
                                break;
                            }

                        }
                    }
                }
                

                foreach (Dictionary<string, string> dic in PARSEDcollectionDICTIONARY)
                {
                    if (breakLoop)
                        break;

                    int j = 0;
                    foreach (string prop in props)
                    {
                        string keyValue;
                        // A dictionary missing any member of the row is passed over at once.
                        if (dic.TryGetValue(prop, out keyValue))
                        {
                            if (prop != header)
                            {
                                var dynValue = dynmodel[prop];
                                if (keyValue == dynValue.ToString())
                                {
                                    j++;
                                    if (j == count - 1)
                                    {
                                        // textbox is not null here because
                                        // DataGridParsedData_LostFocus only calls this method when
                                        // the event's OriginalSource is a TextBox.
                                        dic[header] = textbox.Text;
                                        e.Handled = true;
                                        breakLoop = true;
                                        break;
                                    }

                                }
                                else { break; }
                            }
                        }else
                        {
                            break;
                        }
                    }
                }
                // True only when a dictionary received the new value; DataGridParsedData_LostFocus
                // warns the user otherwise.
                success = breakLoop;
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return success;
        }

        private void DataGridParsedData_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a TextBox losing focus, which is the editing element of a text column,
                // leads to an update; the exact type check passes over TextBox subclasses.
                if (e.OriginalSource.GetType() == typeof(TextBox))
                {
                    if(!ChangeParseDicValues(sender, e))
                    {
                        MessageBox.Show("value change failed", "Failed", MessageBoxButton.OK, MessageBoxImage.Warning);                        
                    }
                }
                else if (e.OriginalSource.GetType() == typeof(DataGridCell))
                {
                    DataGridCell cell = e.OriginalSource as DataGridCell;
                    var source = e.Source;
                    var id = e.RoutedEvent;
                    var test2 = cell.Column.Header;
                    
                }
            }
            catch(Exception ex)
            {
                // Errors from the matching, such as a null member value, are shown here instead of
                // reaching the dispatcher handler.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

    }
}
