/// <summary>
/// Goods kept in one of the farm storages (silo or barn). Their count is limited by that
/// storage's capacity.
/// </summary>
public abstract class StorageProduct : Product
{
}
