namespace quicken {
    /// <summary>
    /// Marks a type that can be registered with and looked up through the ServiceLocator.
    /// </summary>
    public interface IService {
    }
}
