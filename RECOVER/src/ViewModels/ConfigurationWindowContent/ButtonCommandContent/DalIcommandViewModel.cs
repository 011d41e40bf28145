/*
 * Backs a button setting that sends a DALI command, with four command slots named X1, X2, Y1 and
 * Y2 plus an address and subaddress choice. The constructor loads the localized label, fills the
 * slot lists from the static Models.Dali lists and selects the first entry of each. Choosing a
 * command in the X1, X2 or Y1 slot turns that slot's value text box on or off. Choosing an address
 * swaps in that address's subaddress list and selects its first entry.
 */
using RECOVER.Infrastructure;
using static RECOVER.Models.Dali;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace RECOVER.ViewModels.ConfigurationWindowContent.ButtonCommandContent
{
  public class DalIcommandViewModel : ButtonCommandViewModelBase
  {

    #region Fields

    /// <summary>
    /// The arrays have fixed lengths of 16 and 12; only replacing a whole array raises a change
    /// notification, so writing one element through the getter notifies nothing.
    /// </summary>
    private bool[] _combiningCommandsButton = new bool[16];
    private bool[] _combiningContentButtonEnabledButtonLevel = new bool[12];
    private bool _commandX1Enabled;
    private string _commandX1Text;
    private bool _commandX2Enabled;
    private string _commandX2Text;
    private bool _commandY1Enabled;
    private string _commandY1Text;
    private bool _commandY2Enabled;
    private string _commandY2Text;
    private DalIcommands _selectcommandX1;
    private DalIcommands _selectcommandX2;
    private DalIcommands _selectcommandY1;
    private DalIcommands _selectcommandY2;
    private DalIaddresses _selectedDalIaddressess;
    private DalIsubaddresses _selectedDalIsubaddress;
    /// <summary>
    /// These are the numbers put back into the X1, X2 and Y1 text boxes when a command with
    /// subaddress value 0 is chosen; X2 starts at 0 and the others at 254, matching the
    /// constructor's starting texts.
    /// </summary>
    public int CommandX1TextLastUsedValue = 254;
    public int CommandX2TextLastUsedValue;
    public int CommandY1TextLastUsedValue = 254;
    public int CommandY2TextLastUsedValue = 254;

    #endregion Fields

    #region Constructors

    public DalIcommandViewModel()
    {
      // The localized "DALICommand" string, in the culture TranslationSource holds, is used below
      // as both the combo box name and the button function name.
      ResourceManager _resman = new ResourceManager("RECOVER.Languages.Language", Assembly.GetExecutingAssembly());
      var DALICommand = _resman.GetString("DALICommand", TranslationSource.Instance.CurrentCulture);

      // The chained assignment reads Xsource once, so SourceX1 and SourceX2 refer to the same list
      // object.
      SourceX1 = SourceX2 = Models.Dali.Xsource;
      SourceY1 = Models.Dali.Y1Source;
      SourceY2 = Models.Dali.Y2Source;
      DalIaddressess = Models.Dali.DalIaddressess;
      // This setter fills DalIsubaddress from the chosen address, so it must run before the next
      // line, which would otherwise index a null list; every list indexed here must have at least
      // one entry.
      SelectedDalIaddressess = DalIaddressess[0];
      SelectedDalIsubaddress = DalIsubaddress[0];
      // These setters run while the texts are still null. For example, if SourceX1[0] has a
      // nonzero subaddress value, the parse of null fails, 254 is kept, and X1 is disabled and
      // cleared.
      SelectCommandX1 = SourceX1[0];
      SelectCommandX2 = SourceX2[0];
      SelectCommandY1 = SourceY1[0];
      SelectCommandY2 = SourceY2[0];

      // These assignments overwrite whatever texts the setters above wrote, but they leave the
      // Enabled flags as the setters set them.
      CommandX1Text = "254";
      CommandX2Text = "0";
      AvailableCommand = AvailableCommands.DaliCommand;
      NameComboBox = DALICommand;
      ButtonFunctionName = DALICommand;
    }

    #endregion Constructors

    #region Properties

    public bool[] CombiningCommandsButton
    {
      get { return _combiningCommandsButton; }
      set
      {
        _combiningCommandsButton = value;
        NotifyPropertyChanged("CombiningCommandsButton");
      }
    }

    public bool[] CombiningContentButtonEnabledButtonLevel
    {
      get { return _combiningContentButtonEnabledButtonLevel; }
      set
      {
        _combiningContentButtonEnabledButtonLevel = value;
        NotifyPropertyChanged("CombiningContentButtonEnabledButtonLevel");
      }
    }

    public bool CommandX1Enabled
    {
      get { return _commandX1Enabled; }
      set
      {
        _commandX1Enabled = value;
        NotifyPropertyChanged("CommandX1Enabled");
      }
    }

    public string CommandX1Text
    {
      get { return _commandX1Text; }

      set
      {
        _commandX1Text = value;
        NotifyPropertyChanged("CommandX1Text");
      }
    }

    public bool CommandX2Enabled
    {
      get { return _commandX2Enabled; }

      set
      {
        _commandX2Enabled = value;
        NotifyPropertyChanged("CommandX2Enabled");
      }
    }

    public string CommandX2Text
    {
      get { return _commandX2Text; }

      set
      {
        _commandX2Text = value;
        NotifyPropertyChanged("CommandX2Text");
      }
    }

    public bool CommandY1Enabled
    {
      get { return _commandY1Enabled; }

      set
      {
        _commandY1Enabled = value;
        NotifyPropertyChanged("CommandY1Enabled");
      }
    }

    public string CommandY1Text
    {
      get { return _commandY1Text; }

      set
      {
        _commandY1Text = value;
        NotifyPropertyChanged("CommandY1Text");
      }
    }

    public bool CommandY2Enabled
    {
      get { return _commandY2Enabled; }

      set
      {
        _commandY2Enabled = value;
        NotifyPropertyChanged("CommandY2Enabled");
      }
    }

    public string CommandY2Text
    {
      get { return _commandY2Text; }

      set
      {
        _commandY2Text = value;
        NotifyPropertyChanged("CommandY2Text");
      }
    }

    /// <summary>
    /// Neither property raises a notification itself; the address setter raises one for
    /// DalIsubaddress when it replaces the list.
    /// </summary>
    public List<DalIaddresses> DalIaddressess { get; set; }
    public List<DalIsubaddresses> DalIsubaddress { get; set; }

    public DalIcommands SelectCommandX1
    {
      get { return _selectcommandX1; }

      set
      {
        _selectcommandX1 = value;
        NotifyPropertyChanged("SelectCommandX1");
        // A null selection is only stored and notified; the text box keeps its current text and
        // enabled state.
        if (SelectCommandX1 != null)
        {

          // Subaddress value 0 makes the box editable and brings back the saved number. For
          // example, with "120" typed, choosing a nonzero command saves 120 and clears the box;
          // choosing a value-0 command again shows "120".
          if (SelectCommandX1.DalIsubaddressValue == 0)
          {
            CommandX1Text = CommandX1TextLastUsedValue.ToString();
            CommandX1Enabled = true;
          }
          else
          {
            // Saves the typed value before the box is cleared so it comes back next time; text
            // that is no number keeps the value saved before.
            if (int.TryParse(CommandX1Text, out var lastX1)) { CommandX1TextLastUsedValue = lastX1; }
            CommandX1Enabled = false;
            CommandX1Text = "";
          }
        }
      }
    }

    public DalIcommands SelectCommandX2
    {
      get { return _selectcommandX2; }

      set
      {
        _selectcommandX2 = value;
        NotifyPropertyChanged("SelectCommandX2");
        if (SelectCommandX2 != null)
        {

          // This uses the same switch as X1, but the saved value starts at 0, so the first restore
          // shows "0".
          if (SelectCommandX2.DalIsubaddressValue == 0)
          {
            CommandX2Text = CommandX2TextLastUsedValue.ToString();
            CommandX2Enabled = true;
          }

          else
          {
            if (int.TryParse(CommandX2Text, out var lastX2)) { CommandX2TextLastUsedValue = lastX2; }
            CommandX2Enabled = false;
            CommandX2Text = "";
          }
        }
      }
    }

    public DalIcommands SelectCommandY1
    {
      get { return _selectcommandY1; }

      set
      {
        _selectcommandY1 = value;
        NotifyPropertyChanged("SelectCommandY1");
        if (SelectCommandY1 != null)
        {

          // This uses the same switch as X1, with the saved value starting at 254.
          if (SelectCommandY1.DalIsubaddressValue == 0)
          {
            CommandY1Text = CommandY1TextLastUsedValue.ToString();
            CommandY1Enabled = true;
          }

          else
          {
            if (int.TryParse(CommandY1Text, out var lastY1)) { CommandY1TextLastUsedValue = lastY1; }
            CommandY1Enabled = false;
            CommandY1Text = "";
          }
        }
      }
    }

    public DalIcommands SelectCommandY2
    {
      get { return _selectcommandY2; }

      // Choosing a Y2 command only stores and notifies; the Y2 text and enabled state are never
      // changed here.
      set
      {
        _selectcommandY2 = value;
        NotifyPropertyChanged("SelectCommandY2");
      }
    }

    public DalIaddresses SelectedDalIaddressess
    {
      get { return _selectedDalIaddressess; }

      set
      {
        _selectedDalIaddressess = value;
        NotifyPropertyChanged("SelectedDalIaddressess");
        // The value is dereferenced here, so a null address throws. The subaddress list is swapped
        // before it is indexed.
        DalIsubaddress = _selectedDalIaddressess.DalIsubaddress;
        NotifyPropertyChanged("DalIsubaddress");
        // Reselecting the first entry keeps the subaddress choice inside the newly loaded list; an
        // empty list would throw.
        SelectedDalIsubaddress = DalIsubaddress[0];
      }
    }

    public DalIsubaddresses SelectedDalIsubaddress
    {
      get { return _selectedDalIsubaddress; }

      set
      {
        _selectedDalIsubaddress = value;
        NotifyPropertyChanged("SelectedDalIsubaddress");
      }
    }

    /// <summary>
    /// These lists are set only in the constructor and are read-only to other classes.
    /// </summary>
    public List<DalIcommands> SourceX1 { get; private set; }

    public List<DalIcommands> SourceX2 { get; private set; }

    public List<DalIcommands> SourceY1 { get; private set; }

    public List<DalIcommands> SourceY2 { get; private set; }
    #endregion Properties
  }
}
