// Studio namespaces that src files import but that hold nothing the code needs.
namespace GameUtility { }
namespace Code.NewGame { }
namespace Database { }
